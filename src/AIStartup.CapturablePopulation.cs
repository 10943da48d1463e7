/*
 * Seeds a computer-controlled player's starting structures, guards and garrisons across the map,
 * and does so only on the non-sim host outside tutorials. It first sorts every non-offroad planet
 * into shared lists: planets this player controls, its home and core planets, planets of its team,
 * archive candidates, and the source sets used for distance passes. It also works out map-wide
 * figures such as numEX, the usable planet count and planetScalar. Stage 1 buys a command station
 * on each controlled planet that lacks one. Stage 2 runs a long chain of blocks keyed by a
 * ForegroundObjectType; each is skipped when AIUnitCapturablePopulation already contains its key
 * and most close with SetAICapture on that key. Every placement goes through AIBuyShip with
 * AIBuyShipType.ExistedSinceStart, and all seeded choices draw from the one mapRandom, so the
 * order of blocks and draws fixes the whole layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class AIStartup
{
    /// <summary>
    /// Takes the player to seed, the map generator's seeded random source, a stage number and a
    /// load version that only gates the DireGuardianLair entry further down. Stage 1 places command
    /// stations. Stage 2 places on a planet only when its OrbitalCommandStation is set, so it has
    /// work to do only once stations exist. Any stage other than 1 or 2 builds the lists and
    /// derived numbers and then places nothing. Game.Instance planets, players and Options are read
    /// throughout, so they must be fully populated before the call.
    /// </summary>
    public static void CheckCapturablePopulation(Player player, MersenneTwister mapRandom, int stage, int LoadingExistingGameOfVersion)
    {
        // Only the non-sim host seeds. Any other caller returns before the first mapRandom draw,
        // so its generator is left unadvanced.
        if (!Game.Instance.IsGameHostNonSim)
            return;
        // A running tutorial turns off all seeding for every stage, before any list is built.
        if (Game.Instance.CurrentTutorial != null)
            return; //do nothing! Nothing! AHHHH!!!

        // buyCategories is the same array as player.AIBuyCategoriesBase. The MineLayer block reads
        // it by the raw index 55, while the other blocks index AIBuyCategoriesBase through
        // BuyCategory casts.
        Buy[] buyCategories = player.AIBuyCategoriesBase;

        // These planet lists are built once here and shared by every block below. Many blocks
        // randomize the order of one of them in place, so a later block sees whatever order an
        // earlier block left, not the order of Game.Instance.planets.
        List<Planet> allNonMinorControlledPlanets = new List<Planet>();
        List<Planet> allControlledPlanets = new List<Planet>();
        List<Planet> allControlledNativePlanets = new List<Planet>();
        List<Planet> allControlledCoreAIPlanets = new List<Planet>();
        List<Planet> allViableArchivePlanets = new List<Planet>();
        List<Planet> allNonNeutralPlanets = new List<Planet>();
        // Holds planets controlled by player numbers 0 to 7, plus home and core planets of this
        // player's team. The Contains checks keep it free of duplicates. The Dyson sphere, dark
        // spire, showdown and Exodian blade blocks measure distances from this set.
        List<Planet> allWormholeRelevantPlanets = new List<Planet>();
        // Scratch lists with no meaning across blocks. tempPlanetList is handed to
        // FillViableGoodCapturablesLocation and to SmallChanceToRandomlyAdd. tempPlanetList3 is
        // cleared and refilled by the core shield and Reptite blocks before each use.
        List<Planet> tempPlanetList = new List<Planet>();
        List<Planet> tempPlanetList3 = new List<Planet>();

        // Offroad planets are dropped here, so none of the lists built in this loop ever holds
        // one. The obstacle test comes later and only for counting.
        foreach (Planet planet in Game.Instance.planets)
        {
            if (planet.IsOffroad)
                continue;
            // A planet controlled directly by this player always goes into allControlledPlanets.
            // Its own home planet also goes into the native list; otherwise a core AI planet goes
            // into the core list. Because of the else, no planet lands in both sub-lists.
            if (planet.ControllingPlayer == player.Number)
            {
                allControlledPlanets.Add(planet);
                if (planet.PlayerHomePlanet == player.Number)
                    allControlledNativePlanets.Add(planet);
                else if (planet.IsCoreAIPlanet)
                    allControlledCoreAIPlanets.Add(planet);
            }
            // A controller numbered 0 to 7 makes the planet a distance source for every
            // FindDistancesFromOtherPlanetsSimOrNonSim call that passes
            // allNonMinorControlledPlanets.
            if (planet.ControllingPlayer >= 0 && planet.ControllingPlayer < 8)
            {
                allNonMinorControlledPlanets.Add(planet);
                if (!allWormholeRelevantPlanets.Contains(planet))
                    allWormholeRelevantPlanets.Add(planet);
            }
            // Planets whose controller is on this player's team, by Player.AreSameTeam, form
            // allNonNeutralPlanets. The blocks run only for player number 8 iterate this list
            // rather than allControlledPlanets.
            if (Player.AreSameTeam(planet.ControllingPlayer, player.Number))
            {
                allNonNeutralPlanets.Add(planet);
                // Any home planet (PlayerHomePlanet 0 or more) or core planet on the team also
                // becomes a wormhole-relevant source. The Contains test stops a planet already
                // added by the controller check above from appearing twice.
                if (planet.PlayerHomePlanet >= 0 && !allWormholeRelevantPlanets.Contains(planet))
                    allWormholeRelevantPlanets.Add(planet);
                else if (planet.IsCoreAIPlanet && !allWormholeRelevantPlanets.Contains(planet))
                    allWormholeRelevantPlanets.Add(planet);

                // Archive candidates are ordinary team planets, neither home nor core, that link
                // directly to a core AI planet and hold no SpireArchive yet. The SpireArchive
                // block tries this list before any other.
                if (planet.PlayerHomePlanet < 0 && !planet.IsCoreAIPlanet)
                {
                    bool found = false;
                    foreach (Planet linked in planet.LinkedPlanets)
                    {
                        if (linked.IsCoreAIPlanet)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found && planet.GetCountOfType(ForegroundObjectType.SpireArchive) <= 0)
                        allViableArchivePlanets.Add(planet);
                }
            }
        }

        // Map-wide numbers read by later blocks: numEX, the highest and the mean AI difficulty,
        // and, just below, the usable planet count and planetScalar.
        int numEX = 0;
        FInt topDiff = Mat.Zero;
        FInt totalDiff = Mat.Zero;
        int numAIGood = 0;
        // Sums AIDifficulty over every AI-type player, counts them and keeps the highest. topDiff
        // later chooses the low-difficulty branch of the research station block.
        foreach (Player play in Game.Instance.players)
        {
            if (play.Type == PlayerType.AI)
            {
                totalDiff += play.AIDifficulty;
                numAIGood++;
                if (play.AIDifficulty > topDiff)
                    topDiff = play.AIDifficulty;
            }
        }
        // Counts every planet with WasOriginallyHomePlanet set. Unlike the loops around it, this
        // one applies no offroad or obstacle filter.
        foreach (Planet pla in Game.Instance.planets)
        {
            if (pla.WasOriginallyHomePlanet)
                numEX++;
        }
        // numEX is that count minus 2, so 4 such planets give 2, and 2 or fewer give 0 or less.
        // Factory, golem, fabricator and Reptite counts build on it, each with its own clamps.
        numEX -= 2;

        // totalDiff becomes the mean AI difficulty; for example, two AI players at 7 and 9 give 16
        // / 2 = 8.
        totalDiff /= numAIGood;

        // loc is a single placement point shared by all blocks. A value set by an earlier block
        // stays in it until something reassigns it.
        ZenmevelPoint loc = ZenmevelPoint.Create(0, 0);

        // The count of planets that are neither obstacle nor offroad is the map-size figure. It
        // scales comms posts, astro trains, eyes and lairs, and supplies the size gates of 20, 30
        // and 40 planets used by later blocks.
        int numNonObstaclesAndOffroadPlanets = 0;
        foreach(Planet pla in Game.Instance.planets)
        {
            if (!pla.IsObstacle && !pla.IsOffroad)
                numNonObstaclesAndOffroadPlanets++;
        }

        // planetScalar shrinks quotas on maps with fewer than 80 usable planets; 40 planets give
        // 40 / 80 = 0.5. It stays at 1 for 80 or more, so it never exceeds 1.
        FInt planetScalar = Mat.One;
        if (numNonObstaclesAndOffroadPlanets < 80)
            planetScalar = (FInt)numNonObstaclesAndOffroadPlanets / (FInt)80;

        // Stage 1 gives one command station to each controlled planet that has none. A planet with
        // no subcommander type gets one first, because both the station point and stage 2's guard
        // post lists come from that subcommander's data.
        if (stage == 1)
        {
            foreach (Planet planet in allControlledPlanets)
            {
                // A planet that already has a station is left alone.
                if (planet.OrbitalCommandStation != null)
                    continue; //nothing to do

                // The chosen subcommander type is written onto the planet. Stage 2 reads it back
                // through AISubcommanderTypeData.Lookup for guard post types and points.
                if (planet.SubcommanderType == AISubcommanderType.None)
                    planet.SubcommanderType = player.AITypeData.SelectSubcommanderTypeForPlanet(planet, mapRandom);
                // Lookup is indexed by the enum's integer value, so every SubcommanderType value
                // needs an entry.
                AISubcommanderTypeData aiSubTypeData = AISubcommanderTypeData.Lookup[(int)planet.SubcommanderType];
                ForegroundObjectType type;
                // The player's own home planet gets the home station type. Every other planet gets
                // the normal station type, which is chosen with the planet and mapRandom.
                if (planet.PlayerHomePlanet == player.Number)
                    type = player.AIPlayersOnly_GetHomeCommandStationType();
                else
                    type = player.AIPlayersOnly_GetNormalOrbitalCommandStationType(planet, mapRandom);
                // The subcommander data picks where the station goes for the chosen type, drawing
                // from mapRandom.
                loc = aiSubTypeData.GetPointToTryForCommandStation(type, planet, mapRandom);

                // Passes -1 for the argument after the point, which every ordinary placement in
                // this method also passes.
                AIBuyShip(type, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
            }
        }
        else if (stage == 2)
        {
            // Special forces command posts. The quota scales with difficulty and map size and has
            // a floor of 5. Planets with a station take one or two posts each, in the randomized
            // order, until the quota is spent.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.SpecialForcesCommandPost))
            {
                // The list order is randomized three times with mapRandom. The loop stops once the
                // quota runs out, so this order decides which planets get posts.
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);

                // Example: difficulty 7 on 100 usable planets gives 7 * (100 / 20) = 35. The
                // planet count is divided as integers first, so 119 planets still give 5 per
                // difficulty point. Results below 5 are raised to 5.
                int spacialCommsToSeed = (player.AIDifficulty * (numNonObstaclesAndOffroadPlanets / 20)).IntValue;
                if (spacialCommsToSeed < 5)
                    spacialCommsToSeed = 5;

                // planetsWorkedCircle starts at the controlled planet count and drops by one for
                // each post placed. While the remaining quota is larger than it, planets take two
                // posts rather than one, which spreads a big quota over the planets that are left.
                int planetsWorkedCircle = allControlledPlanets.Count;
                foreach (Planet planet in allControlledPlanets)
                {
                    // Planets without an orbital command station are skipped, whoever controls
                    // them.
                    if (planet.OrbitalCommandStation == null)
                        continue; //dont do this for other factions

                    int spacialCommsPerPlanet;
                    
                    if (spacialCommsToSeed > planetsWorkedCircle)
                        spacialCommsPerPlanet = 2;
                    else
                        spacialCommsPerPlanet = 1;

                    // A draw of 5 or less from Next(0, 1000) adds one more post on this planet and
                    // raises the quota by one, so the extra post does not use up posts meant for
                    // other planets.
                    if (mapRandom.Next(0, 1000) <= 5)
                    {
                        spacialCommsPerPlanet++;
                        spacialCommsToSeed++;
                    }
                    
                    // One iteration per post for this planet. The quota test at the end of each
                    // iteration can stop it early.
                    while (spacialCommsPerPlanet > 0)
                    {
                        bool found = true;
                        // The planet's resource list and command post list are fetched once per
                        // post, and every candidate point is checked against both.
                        List<OtherObject> fgResources = planet.FgResources;
                        List<ForegroundObject> cps = planet.CommandPosts;
                        // Rejection sampling: draw a point in the ring around the origin between
                        // radii 45600 and 55100, then redraw while it lies within 600 of a
                        // resource, within 4000 of the station, or within 4000 of any command
                        // post. The loop repeats until a point passes all three tests.
                        while (found)
                        {
                            loc = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 45600, 55100, false);
                            found = false;

                            //loop over all resources 
                            foreach (OtherObject oth in fgResources)
                            {
                                if (Mat.ApproxDistanceBetweenPointsFast(oth.LocationCenter, loc, 600) < 600) //can't overlap with any resource
                                {
                                    found = true;
                                    break;//again, quit if found collision, we want to try again
                                }
                            }

                            //now check vs the home world
                            if (!found)
                            {
                                // The station test runs only when no resource collided, since one
                                // collision already forces a redraw.
                                if (Mat.ApproxDistanceBetweenPointsFast(planet.OrbitalCommandStation.LocationCenter, loc, 4000) < 4000)
                                    found = true;
                            }

                            //now check vs all existing command posts
                            if (!found)
                            {
                                // Existing posts, including any placed earlier in this block if
                                // they are listed in CommandPosts, count as obstacles at the same
                                // 4000 spacing as the station.
                                foreach (ForegroundObject fgo in cps)
                                {
                                    if (Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, loc, 4000) < 4000)
                                    {
                                        found = true;
                                        break;//quit if found collision, we want to try again
                                    }
                                }
                            }
                        }

                        // A placed post lowers planetsWorkedCircle, the overall quota and this
                        // planet's count together.
                        AIBuyShip(ForegroundObjectType.SpecialForcesCommandPost, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        planetsWorkedCircle--;

                        spacialCommsToSeed--;
                        spacialCommsPerPlanet--;

                        // Once the quota is spent, this exits the per-planet loop; the matching
                        // test below then exits the planet loop.
                        if (spacialCommsToSeed <= 0)
                            break;
                    }

                    if (spacialCommsToSeed <= 0)
                        break;
                }

                // Closes the special forces block under the same key its opening test checked.
                SetAICapture(player, ForegroundObjectType.SpecialForcesCommandPost);
            }

            // Guard posts for each controlled planet with a station. A base post count comes from
            // difficulty, strength level and planet kind. Posts are first stacked on the planet's
            // non-wormhole resources, and any remainder is scattered at sampled points. A
            // tab-separated row per planet goes into a buffer that is written out when advanced
            // logging is on.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.UnusedCommandPostOld))
            {
                // The buffer starts with a header row. Each later row holds name, tech levels,
                // flags, strength, basePosts under the CommandPoints column, and
                // FgEnergyCapsules.Count under the MetalSpots column.
                ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
                buffer.Add("Name").Add("\t").Add("AIOriginalTechLevel").Add("\t").Add("AIUpgradeTechLevelAmount").Add("\t").Add("WasOriginallyHomePlanet").Add("\t").Add("IsCoreAIPlanet").Add("\t").Add("AIStrengthLevel").Add("\t").Add("CommandPoints").Add("\t").Add("MetalSpots").Add(Environment.NewLine);

                // Both type lists are reassigned for each planet inside the loop; they are
                // declared here only so they outlive each iteration's locals.
                List<ForegroundObjectType> typesToChooseNonEye = null;
                List<ForegroundObjectType> typesToChooseEye = null;
            
                // postCountScalar is the lowest post count a non-home planet gets. Difficulty 9
                // gives 9 * 2 / 3 = 6, and anything from 10.5 upward is capped at 7.
                int postCountScalar = (player.AIDifficulty * 2 / 3).IntValue; //expanded max from 5 to 7 October 21 2019
                if (postCountScalar > 7)
                    postCountScalar = 7;

                // strengthDiv converts strength into posts. With postCountScalar 6 it is
                // round(15.0) = 15; with 7 it is round(17.5) = 18, and with 5 it is round(12.5) =
                // 12, because Math.Round sends halves to the even neighbour.
                int strengthDiv = (int)Math.Round(((double)postCountScalar * 2.5)); //expanded max from 2 to 2.5
                // basePosts and atLeastLikelyOneIsAiEye are reset for each planet inside the loop,
                // so their starting values here never carry into a planet.
                int basePosts = 0;
                bool atLeastLikelyOneIsAiEye = false;
                // Planet order here is whatever the special forces block left after its
                // randomizing, so that block's draws also decide the guard post order.
                foreach(Planet plan in allControlledPlanets)
                {
                    if (plan.OrbitalCommandStation == null)
                        continue;

                    // Home planets always get 8 posts. Other planets get strength / 100 *
                    // strengthDiv, rounded, raised to postCountScalar; core planets are raised
                    // further to strengthDiv. Example with strengthDiv 15: strength 60 gives 9,
                    // and a core planet at strength 40 gives 6, raised to 15.
                    if (plan.PlayerHomePlanet >= 0)
                        basePosts = 8;//seriously now
                    else
                    {
                        basePosts = (int)Math.Round((double)plan.AIStrengthLevel / 100d * strengthDiv);
                        if (basePosts < postCountScalar)
                            basePosts = postCountScalar;
                        if (plan.IsCoreAIPlanet && basePosts < strengthDiv)
                            basePosts = strengthDiv;
                    }

                    // Flags a planet next to a home planet of players 0 to 7. At difficulty below
                    // 10, a flagged planet that is not core, not home and has no tech upgrade
                    // keeps a third of its posts with integer division, so 9 becomes 3 and 2
                    // becomes 0.
                    atLeastLikelyOneIsAiEye = false;
                    foreach(Planet lin in plan.LinkedPlanets)
                    {
                        if (lin.PlayerHomePlanet >= 0 && lin.PlayerHomePlanet < 8)
                        {
                            atLeastLikelyOneIsAiEye = true;
                            break;
                        }
                    }

                    if (atLeastLikelyOneIsAiEye && player.AIDifficulty < 10 && !plan.IsCoreAIPlanet && plan.PlayerHomePlanet < 0 && plan.AIUpgradeTechLevelAmount <= 0)
                        basePosts = basePosts / 3;

                    // The row records basePosts after every adjustment and before the loops below
                    // spend it.
                    buffer.Add(plan.Name).Add("\t").Add(plan.AIOriginalTechLevel).Add("\t").Add(plan.AIUpgradeTechLevelAmount).Add("\t").Add(plan.WasOriginallyHomePlanet).Add("\t").Add(plan.IsCoreAIPlanet).Add("\t").Add(plan.AIStrengthLevel).Add("\t").Add(basePosts).Add("\t").Add(plan.FgEnergyCapsules.Count).Add(Environment.NewLine);

                    // Reads the subcommander chosen in stage 1. Its data supplies the non-core
                    // guard post list and the guard post points.
                    AISubcommanderTypeData subType = AISubcommanderTypeData.Lookup[(int)plan.SubcommanderType];

                    // Cleared per planet, so a failed lookup on this planet cannot reuse the
                    // previous planet's list.
                    typesToChooseNonEye = null;

                    int numToUseFirstType = 0;
                    bool useAIEye = false;
                    if (plan.PlayerHomePlanet >= 0)
                    {
                        // Home planets pick from the core guard post list and also allow AI-eye
                        // picks.
                        typesToChooseNonEye = player.AIBuyCategoriesBase[(int)BuyCategory.AICoreGuardPosts].SubTypes;
                        useAIEye = true;
                    }
                    else
                    {
                        // GetNonCoreGuardPostTypes also sets numToUseFirstType, the number of
                        // leading posts that must use the list's first entry. Both placement loops
                        // honour that count before drawing at random.
                        typesToChooseNonEye = subType.GetNonCoreGuardPostTypes(plan, mapRandom, out numToUseFirstType);
                        useAIEye = false;
                    }

                    // With no subcommander list, this falls back to core guard posts and allows
                    // eyes, the same as a home planet.
                    if (typesToChooseNonEye == null)
                    {
                        // The fallback also clears the forced leading count, because the core list
                        // has no forced first type.
                        numToUseFirstType = 0;
                        typesToChooseNonEye = player.AIBuyCategoriesBase[(int)BuyCategory.AICoreGuardPosts].SubTypes;
                        useAIEye = true; ;
                    }

                    // typesToChooseEye comes from the AIHomeworld_ReallyReallyMeanStructures
                    // category for every planet. useAIEye only governs whether types with an
                    // AIEyeBehaviorType may be taken from it in the first loop.
                    typesToChooseEye = player.AIBuyCategoriesBase[(int)BuyCategory.AIHomeworld_ReallyReallyMeanStructures].SubTypes;

                    // visitorsToBuy is the number of picks from typesToChooseEye mixed into this
                    // planet's posts. Each successful pick lowers it by one.
                    int visitorsToBuy;
                    // Visitor picks come from typesToChooseEye and are mixed in among the normal
                    // posts. Higher difficulty gives more: 9 or more gives 3, 8 gives 2 or 3, 7
                    // gives 1 or 2, and lower gives 0 or 1.
                    if (useAIEye)
                    {
                        //the more difficulty, the more posts AIEye controls
                        if (player.AIDifficulty >= (FInt)9)
                            visitorsToBuy = 3;
                        else if (player.AIDifficulty >= (FInt)8)
                            visitorsToBuy = mapRandom.NextWithInclusiveUpperBound(2, 3);
                        else if (player.AIDifficulty >= (FInt)7)
                            visitorsToBuy = mapRandom.NextWithInclusiveUpperBound(1, 2);
                        else
                            visitorsToBuy = mapRandom.NextWithInclusiveUpperBound(0, 1);

                        // Player types with GetsExtraBrutalPostsAllOver add one visitor on top, so
                        // difficulty 9 then gives 4.
                        if (player.AITypeData.GetsExtraBrutalPostsAllOver)
                            visitorsToBuy++;
                    }
                    else
                    {
                        // Planets that do not use eyes normally take no visitors. With
                        // GetsExtraBrutalPostsAllOver, a non-nomad planet that is core or started
                        // at tech 4 or more gets one visitor, unless a home-type orbital station
                        // sits on a linked planet or on a planet linked to one of those.
                        visitorsToBuy = 0;
                        if (player.AITypeData.GetsExtraBrutalPostsAllOver && !plan.IsNomad && (plan.IsCoreAIPlanet || plan.AIOriginalTechLevel >= 4))
                        {
                            bool OCScloseBy = false;
                            // Two-level search over links. The inner break leaves only the inner
                            // loop, so OCScloseBy is tested again to leave the outer loop as well.
                            for(int i = 0; i < plan.LinkedPlanets.Count; i++)
                            {
                                Planet lp = plan.LinkedPlanets[i];
                                if (lp.OrbitalCommandStation != null && lp.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
                                {
                                    OCScloseBy = true;
                                    break;
                                }
                                for(int j = 0; j < lp.LinkedPlanets.Count; j++)
                                {
                                    Planet lp2 = lp.LinkedPlanets[j];
                                    if (lp2.OrbitalCommandStation != null && lp2.OrbitalCommandStation.UnitData.Immutable.Type == ForegroundObjectType.OrbitalCommandStationHome)
                                    {
                                        OCScloseBy = true;
                                        break;
                                    }
                                }
                                if (OCScloseBy)
                                    break;
                            }

                            if (!OCScloseBy)
                            {
                                visitorsToBuy += 1;
                                
                            }
                        }
                    }

                    // i2 walks fgResources in order. Each first-loop post uses the next
                    // non-wormhole resource, so a planet with 4 non-wormhole resources can stack
                    // at most 4 posts in that loop.
                    int i2 = 0;

                    List<OtherObject> fgResources = plan.FgResources;

                    // Reset before the loops and reused to allow at most one eye-behaviour type on
                    // this planet. lastWasKindOfIonCannon stays false until the forced first type
                    // has been used up.
                    atLeastLikelyOneIsAiEye = false;
                    bool lastWasKindOfIonCannon = false;
                    // First placement loop: one post per non-wormhole resource, until basePosts or
                    // the resources run out.
                    while (basePosts > 0)
                    {
                        // Wormhole and AI wormhole resources are stepped over, so no post is
                        // anchored on them.
                        while (i2 < fgResources.Count && (fgResources[i2].TypeData.Type == ForegroundObjectType.Wormhole || fgResources[i2].TypeData.Type == ForegroundObjectType.WormholeAI))
                            i2++; //ignore wormholes

                        // With no non-wormhole resource left, the loop stops and the remaining
                        // basePosts go to the second loop.
                        if (i2 >= fgResources.Count)
                            break; //runs out of wormholes, let's just give up on this thing

                        // A visitor pick draws one entry from the eye list. An eye-behaviour type
                        // is refused when one is already on this planet or when the planet does
                        // not use eyes. A refused or None pick leaves chosen as None, falls
                        // through to a normal type below, and does not spend a visitor.
                        ForegroundObjectType chosen = ForegroundObjectType.None;
                        //try to slip in eyes to shake things up!
                        if (typesToChooseEye != null && visitorsToBuy > 0)
                        {
                            chosen = typesToChooseEye[mapRandom.Next(0, typesToChooseEye.Count)];
                            if (chosen != ForegroundObjectType.None)
                            {
                                ForegroundUnitType ut = player.UnitTypes[(int)chosen];
                                if (ut.Immutable.AIEyeBehaviorType != AIEyeBehaviorType.None)
                                {
                                    if (atLeastLikelyOneIsAiEye || !useAIEye)
                                        chosen = ForegroundObjectType.None;
                                    else
                                        atLeastLikelyOneIsAiEye = true;
                                }
                            }

                            if (chosen != ForegroundObjectType.None)
                                visitorsToBuy--;
                        }
                        // While forced leading posts remain, the first list entry replaces
                        // whatever was chosen this iteration. When the forced count reaches zero
                        // on a list longer than one, lastWasKindOfIonCannon makes later random
                        // picks skip index 0.
                        if (numToUseFirstType > 0)
                        {
                            chosen = typesToChooseNonEye[0];
                            numToUseFirstType--;
                            if (numToUseFirstType <= 0 && typesToChooseNonEye.Count > 1)
                                lastWasKindOfIonCannon = true;
                        }
                        // Random fallback is Next(1, Count) after the forced type and Next(0,
                        // Count) otherwise. The indexing relies on the upper bound being
                        // exclusive, so a list of 3 with the flag set yields index 1 or 2.
                        if (chosen == ForegroundObjectType.None)
                            chosen = typesToChooseNonEye[mapRandom.Next(lastWasKindOfIonCannon ? 1 : 0, typesToChooseNonEye.Count)];

                        // The subcommander picks a point for the chosen type. ZeroZeroInstance
                        // means it gave none, and the post then sits on the current resource.
                        loc = subType.GetPointToTryForGuardPost(chosen, plan, mapRandom);
                        if (loc == ZenmevelPoint.ZeroZeroInstance)
                            loc = fgResources[i2].LocationCenter;

                        AIBuyShip(chosen, player.Number, plan.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        // Moves on to the next resource whether the post used the resource's point
                        // or the subcommander's.
                        i2++;
                        basePosts--;
                    }
                    // Only core, home or tech-upgraded planets keep leftover posts for the second
                    // loop. Ordinary unupgraded planets stop at one post per resource.
                    if (!plan.IsCoreAIPlanet && plan.PlayerHomePlanet < 0 && plan.AIUpgradeTechLevelAmount <= 0)
                        basePosts = 0;
                    // Second placement loop: remaining posts go to the subcommander's point. When
                    // it gives none, they go to a point sampled between radii 600 and 51100 that
                    // keeps 600 from resources and 4000 from the station and other posts.
                    while (basePosts > 0)
                    {
                        bool found = true;
                        // Both lists are read again per post, so the collision checks use the
                        // planet's current collections.
                        fgResources = plan.FgResources;
                        List<ForegroundObject> cps = plan.CommandPosts;

                        // Uses the same visitor mix as the first loop, except the useAIEye test is
                        // absent. A planet that does not use eyes can therefore still take one
                        // eye-behaviour type here.
                        ForegroundObjectType chosen = ForegroundObjectType.None;
                        //intermingle aieyes and other types
                        if (typesToChooseEye != null && visitorsToBuy > 0)
                        {
                            chosen = typesToChooseEye[mapRandom.Next(0, typesToChooseEye.Count)];
                            if (chosen != ForegroundObjectType.None)
                            {
                                ForegroundUnitType ut = player.UnitTypes[(int)chosen];
                                if (ut.Immutable.AIEyeBehaviorType != AIEyeBehaviorType.None)
                                {
                                    if (atLeastLikelyOneIsAiEye)
                                        chosen = ForegroundObjectType.None;
                                    else
                                        atLeastLikelyOneIsAiEye = true;
                                }
                            }

                            if (chosen != ForegroundObjectType.None)
                                visitorsToBuy--;
                        }
                        if (numToUseFirstType > 0)
                        {
                            chosen = typesToChooseNonEye[0];
                            numToUseFirstType--;
                            if (numToUseFirstType <= 0 && typesToChooseNonEye.Count > 1)
                                lastWasKindOfIonCannon = true;
                        }
                        if (chosen == ForegroundObjectType.None)
                            chosen = typesToChooseNonEye[mapRandom.Next(lastWasKindOfIonCannon ? 1 : 0, typesToChooseNonEye.Count)];

                        // found starts true, so the body runs at least once. A point from
                        // GetPointToTryForGuardPost is accepted as given; only the
                        // ZeroZeroInstance fallback goes through the collision tests and redraws.
                        while (found)
                        {
                            found = false;

                            loc = subType.GetPointToTryForGuardPost(chosen, plan, mapRandom);
                            if (loc == ZenmevelPoint.ZeroZeroInstance)
                            {
                                // Same three tests as the special forces sampler, but over the
                                // wider range from 600 to 51100, so these posts can fall much
                                // nearer the centre.
                                loc = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 600, 51100, false);
                                found = false;

                                //loop over all resources 
                                foreach (OtherObject oth in fgResources)
                                {
                                    if (Mat.ApproxDistanceBetweenPointsFast(oth.LocationCenter, loc, 600) < 600) //can't overlap with any resource
                                    {
                                        found = true;
                                        break;//again, quit if found collision, we want to try again
                                    }
                                }

                                //now check vs the home world
                                if (!found)
                                {
                                    if (Mat.ApproxDistanceBetweenPointsFast(plan.OrbitalCommandStation.LocationCenter, loc, 4000) < 4000)
                                        found = true;
                                }

                                //now check vs all existing command posts
                                if (!found)
                                {
                                    foreach (ForegroundObject fgo in cps)
                                    {
                                        if (Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, loc, 4000) < 4000)
                                        {
                                            found = true;
                                            break;//quit if found collision, we want to try again
                                        }
                                    }
                                }
                            }
                        }

                        AIBuyShip(chosen, player.Number, plan.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        basePosts--;
                    }
                }


                // Closes the guard post block under UnusedCommandPostOld, the key its opening test
                // checked.
                SetAICapture(player, ForegroundObjectType.UnusedCommandPostOld);
                // With advanced logging on, the whole buffer is written in one call after every
                // planet's row is in.
                if (Game.Instance.GameSettings.EnableAdvancedLogging)
                    Configuration.WriteToInfoFile("LogicLog_Mapgen.txt", buffer.ToString());
            }

            // Barracks go on qualifying controlled planets, at a random command post or at the
            // station. Each is filled with a list of mobile unit types whose summed
            // StrengthIgnoringMark reaches unitsToFill. numLeftInitial caps how many planets are
            // handled.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AIBarracks))
            {
                // Recomputes DistanceFromOtherPlanet from planets of players 0 to 7. The
                // distance-below-3 test further down relies on this call running first.
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());

                // The randomized order decides which planets fall within the numLeft cap.
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);

                // Core and home barracks get 24 extra movers from AIGuardiansV before the main
                // fill.
                int flatUnitsPlus = 24; //up to veer tier
                // unitsToFill is the strength target per barracks. Difficulty 5 gives 5 * 70 =
                // 350, difficulty 7 gives 500, and difficulty 9 gives 500 + 160 * 2 = 820. The
                // slope is 70 per point below 7 and 160 above.
                int unitsToFill;
                if (player.AIDifficulty < (FInt)7)
                    unitsToFill = (player.AIDifficulty * (FInt)70).IntValue;
                else if (player.AIDifficulty == (FInt)7)
                    unitsToFill = 500;
                else
                    unitsToFill = ((FInt)500 + (FInt)160 * (player.AIDifficulty - (FInt)7)).IntValue;
                
                // The cap is difficulty times the controlled planet count times FInt.FromParts(0,
                // 66). It drops for each planet that passes the station and distance tests,
                // whether or not AIBuyShip returned a barracks. Because the test follows the
                // decrement, a cap of 0 still lets one planet through.
                int numLeftInitial = (player.AIDifficulty * allControlledPlanets.Count * FInt.FromParts(0, 66)).IntValue;
                int numLeft = numLeftInitial;
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    // Planets at distance below 3 from the source planets get no barracks and do
                    // not count against the cap.
                    if (planet.DistanceFromOtherPlanet < 3)
                        continue; //don't do this to close stuff

                    // The anchor is a random existing command post, or the station when the planet
                    // has none. The same pattern recurs through the rest of the method.
                    if (planet.CommandPosts.Count == 0)
                        loc = planet.OrbitalCommandStation.LocationCenter;
                    else
                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                    ForegroundObject bar = AIBuyShip(ForegroundObjectType.AIBarracks, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    // AIBuyShip can return null. The planet then gets no unit list but still
                    // counts against numLeft.
                    if (bar != null)
                    {
                        // The capacity reserves room for the flat bonus plus unitsToFill entries.
                        bar.BarracksContainedUnits = new List<ForegroundObjectType>(flatUnitsPlus + unitsToFill);
                        List<ForegroundObjectType> typesToChoose;
                        // Tech level picks the unit pool. Levels 2 to 4 use categories II to IV,
                        // level 5 uses Core, and anything else uses I.
                        switch (planet.AIOriginalTechLevel)
                        {
                            case 2: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.II].SubTypes; break;
                            case 3: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.III].SubTypes; break;
                            case 4: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.IV].SubTypes; break;
                            case 5: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.Core].SubTypes; break;
                            default: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.I].SubTypes; break;
                        }

                        if (planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0)
                        {
                            // The Count test guards the draw loop below, which could not pick any
                            // type from an empty category.
                            List<ForegroundObjectType> typesToChoosePerpetualHut = player.AIBuyCategoriesBase[(int)BuyCategory.AIGuardiansV].SubTypes;
                            if (typesToChoosePerpetualHut.Count > 0)
                            {
                                for (int i2 = 0; i2 < flatUnitsPlus; i2++)
                                {
                                    ForegroundObjectType chosenType = ForegroundObjectType.None;
                                    ForegroundUnitType ut = null;
                                    // Redraws until the type has positive MoveSpeed, so stationary
                                    // types never enter the list. The category must hold at least
                                    // one mobile type for this loop to end.
                                    while (ut == null || ut.MoveSpeed <= 0) //ignore stationaries and just choose movers
                                    {
                                        chosenType = typesToChoosePerpetualHut[mapRandom.Next(0, typesToChoosePerpetualHut.Count)];
                                        ut = player.UnitTypes[(int)chosenType];
                                    }
                                    bar.BarracksContainedUnits.Add(chosenType);
                                }
                            }
                        }

                        // The strength sum starts at zero for each barracks, so one barracks'
                        // total never leaks into the next.
                        FInt unitsNumThatHaveBeenSummed = Mat.Zero;
                        // Adds random mobile types until their summed StrengthIgnoringMark reaches
                        // unitsToFill. The unit that crosses the target is kept, so the total may
                        // exceed it. A target of 0, at difficulty 0, adds nothing beyond the
                        // bonus.
                        while (unitsNumThatHaveBeenSummed < unitsToFill)
                        {
                            ForegroundObjectType chosenType = ForegroundObjectType.None;
                            ForegroundUnitType ut = null;
                            while (ut == null || ut.MoveSpeed <= 0) //ignore stationaries and just choose movers
                            {
                                chosenType = typesToChoose[mapRandom.Next(0, typesToChoose.Count)];
                                ut = player.UnitTypes[(int)chosenType];
                            }
                            bar.BarracksContainedUnits.Add(chosenType);
                            unitsNumThatHaveBeenSummed += ut.StrengthIgnoringMark;
                        }
                    }

                    // Counted after placement, so each handled planet uses one slot of the cap.
                    numLeft--;

                    if (numLeft <= 0)
                        break;
                }


                SetAICapture(player, ForegroundObjectType.AIBarracks);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AstroTrainStation))
            {
                // Astro train stations are placed only when this player's AstroTrains plot
                // intensity is at least 1. The key is recorded either way.
                int plotIntensity = Game.Instance.Options.GetPlayerPlotIntensity(player.Number, AIPlot.AstroTrains);
                if (plotIntensity >= 1)
                {
                    // The randomized order decides which planets get stations when numEach is
                    // smaller than the number of station planets.
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);

                    // planetDiv is 30 normally and 1 for train-master player types, which
                    // multiplies the count thirty-fold.
                    int planetDiv = 30;
                    if (player.AITypeData.GetsTrainMasterLogic)
                        planetDiv = 1;

                    // numEach = 7 * (planets / planetDiv) * (plotIntensity / 4). The last factor
                    // is integer division, so intensities 1 to 3 give 0 and the floor of 3
                    // applies. Intensity 4 on 120 planets with divisor 30 gives 7 * 4 * 1 = 28.
                    int numEach = ((FInt)7 * ((FInt)numNonObstaclesAndOffroadPlanets / planetDiv) * (plotIntensity / 4)).IntValue;
                    if (numEach < 3)
                        numEach = 3;

                    // One station per planet with an orbital station, in randomized order, until
                    // numEach runs out. With fewer such planets than numEach, each one gets
                    // exactly one.
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (numEach <= 0)
                            break;

                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        bool found = true;
                        List<OtherObject> fgResources = planet.FgResources;
                        List<ForegroundObject> cps = planet.CommandPosts;
                        // Same rejection sampling as the special forces posts: the ring between
                        // 45600 and 55100, redrawn until the point clears resources by 600 and the
                        // station and posts by 4000.
                        while (found)
                        {
                            loc = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 45600, 55100, false);
                            found = false;

                            //loop over all resources 
                            foreach (OtherObject oth in fgResources)
                            {
                                if (Mat.ApproxDistanceBetweenPointsFast(oth.LocationCenter, loc, 600) < 600) //can't overlap with any resource
                                {
                                    found = true;
                                    break;//again, quit if found collision, we want to try again
                                }
                            }

                            //now check vs the home world
                            if (!found)
                            {
                                if (Mat.ApproxDistanceBetweenPointsFast(planet.OrbitalCommandStation.LocationCenter, loc, 4000) < 4000)
                                    found = true;
                            }

                            //now check vs all existing command posts
                            if (!found)
                            {
                                foreach (ForegroundObject fgo in cps)
                                {
                                    if (Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, loc, 4000) < 4000)
                                    {
                                        found = true;
                                        break;//quit if found collision, we want to try again
                                    }
                                }
                            }
                        }

                        // numEach drops only on a placement, so planets skipped for having no
                        // station do not use up the count.
                        AIBuyShip(ForegroundObjectType.AstroTrainStation, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        numEach--;
                    }
                }

                SetAICapture(player, ForegroundObjectType.AstroTrainStation);
            }

            // Advanced factories are skipped entirely in defender campaigns. Up to numEX
            // factories, capped by the team planet count and by 4, go first to distant ordinary
            // planets. If that falls short, fallback passes loosen the rules.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AdvancedFactory) && !Game.Instance.Options.Campaign.IsDefender)
            {
                // Distances are recomputed from the players 0 to 7 set just before the distance
                // filters below.
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());

                //shuffle more than usual
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);

                // tempPlanetList is filled from the randomized controlled list, and both loops
                // below read tempPlanetList rather than allControlledPlanets.
                FillViableGoodCapturablesLocation(tempPlanetList, allControlledPlanets);
                int basesToSeed;

                // Example: numEX 2 with 10 team planets gives 2, and numEX 6 is capped at 4.
                // Because the count is tested after each placement, a value of 0 or less still
                // gives the first qualifying planet one factory.
                basesToSeed = numEX;
                if (basesToSeed > allNonNeutralPlanets.Count)
                    basesToSeed = allNonNeutralPlanets.Count;

                if (basesToSeed > 4)
                    basesToSeed = 4;

                int sortieNum = 0;
                // First pass: only planets with a station, at distance 3 or more, neither home nor
                // core.
                foreach(Planet planet in tempPlanetList)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.DistanceFromOtherPlanet < 3)
                        continue; //don't do this to close stuff

                    if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                        continue;

                    // GetLocationForIrreplaceableThatShouldNotGoNearWormhole chooses the point
                    // here. The fallback passes below use a command post or the station instead.
                    loc = GetLocationForIrreplaceableThatShouldNotGoNearWormhole(planet, true, mapRandom);
                    AIBuyShip(ForegroundObjectType.AdvancedFactory, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    sortieNum++;
                    if (sortieNum >= basesToSeed)
                        break;
                }

                // The fallback passes run while the count is still short. count starts at 2. The
                // first pass lowers it to 1 and skips planets at distance below 1 and home or core
                // planets. The second lowers it to 0 and drops those filters. From the third pass
                // on, placedBeforeUnlimitedPass takes sortieNum at the start, so a pass that adds
                // nothing ends the loop.
                int placedBeforeUnlimitedPass = -1;
                int count = 2;
                while (sortieNum < basesToSeed && placedBeforeUnlimitedPass != sortieNum)
                {
                    // Each pass randomizes tempPlanetList again, so successive passes visit
                    // planets in a new order.
                    Configuration.Randomize(tempPlanetList, mapRandom);
                    Configuration.Randomize(tempPlanetList, mapRandom);
                    Configuration.Randomize(tempPlanetList, mapRandom);
                    if (count <= 0)
                        placedBeforeUnlimitedPass = sortieNum;
                    count--;
                    foreach (Planet planet in tempPlanetList)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        // With count 1 during the first pass, the distance test only excludes
                        // planets at distance 0.
                        if (count > 0)
                        {
                            if (planet.DistanceFromOtherPlanet < count)
                                continue; //don't do this to close stuff

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                                continue;
                        }

                        // Fallback factories sit on a random command post, or on the station when
                        // there is none.
                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                        AIBuyShip(ForegroundObjectType.AdvancedFactory, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        sortieNum++;
                        if (sortieNum >= basesToSeed)
                            break;
                    }
                }

                SetAICapture(player, ForegroundObjectType.AdvancedFactory);
            }

            // Advanced starship constructors, also skipped in defender campaigns. This block runs
            // the same counts and passes as the factory block, with one extra test in the first
            // pass.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AdvancedStarshipConstructor) && !Game.Instance.Options.Campaign.IsDefender)
            {
                // Recomputed again before its own distance filters, from the same players 0 to 7
                // set.
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());

                //shuffle more than usual
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                
                // tempPlanetList is refilled here, so the factory block's contents and order do
                // not carry over.
                FillViableGoodCapturablesLocation(tempPlanetList, allControlledPlanets);
                int basesToSeed;

                basesToSeed = numEX;
                if (basesToSeed > allNonNeutralPlanets.Count)
                    basesToSeed = allNonNeutralPlanets.Count;

                if (basesToSeed > 4)
                    basesToSeed = 4;

                int sortieNum = 0;
                foreach(Planet planet in tempPlanetList)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.DistanceFromOtherPlanet < 3)
                        continue; //don't do this to close stuff

                    if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                        continue;

                    // The first pass also skips planets holding an AdvancedFactory or a
                    // DarkSpireVengeanceSpawner, so these constructors start apart from the
                    // factories placed above. The fallback passes do not repeat this test.
                    if (planet.GetCountOfType(ForegroundObjectType.AdvancedFactory) > 0 || planet.GetCountOfType(ForegroundObjectType.DarkSpireVengeanceSpawner) > 0)
                        continue;

                    loc = GetLocationForIrreplaceableThatShouldNotGoNearWormhole(planet, true, mapRandom);
                    AIBuyShip(ForegroundObjectType.AdvancedStarshipConstructor, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    sortieNum++;
                    if (sortieNum >= basesToSeed)
                        break;
                }

                // Same three-stage fallback as the factory block: a first pass excluding distance
                // below 1 and home or core planets, then unfiltered passes until one places
                // nothing.
                int placedBeforeUnlimitedPass = -1;
                int count = 2;
                while (sortieNum < basesToSeed && placedBeforeUnlimitedPass != sortieNum)
                {
                    Configuration.Randomize(tempPlanetList, mapRandom);
                    Configuration.Randomize(tempPlanetList, mapRandom);
                    Configuration.Randomize(tempPlanetList, mapRandom);
                    if (count <= 0)
                        placedBeforeUnlimitedPass = sortieNum;
                    count--;
                    foreach (Planet planet in tempPlanetList)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (count > 0)
                        {
                            if (planet.DistanceFromOtherPlanet < count)
                                continue; //don't do this to close stuff

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                                continue;
                        }

                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                        AIBuyShip(ForegroundObjectType.AdvancedStarshipConstructor, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        sortieNum++;
                        if (sortieNum >= basesToSeed)
                            break;
                    }
                }

                SetAICapture(player, ForegroundObjectType.AdvancedStarshipConstructor);
            }

            // Data centers go on far ordinary planets, one per planet, up to a cap taken from the
            // player type.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.DataCenter))
            {
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                
                int basesToSeed = 0;

                // maxToSeed = 4 * DataCenterCountMultiplier as an integer, so a multiplier of 1.5
                // gives 6. The cap is tested after placement, so a cap of 0 still allows the first
                // one.
                int maxToSeed = (4 * player.AITypeData.DataCenterCountMultiplier).IntValue;
                // Only planets with a station, at distance 3 or more, neither home nor core,
                // qualify.
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.DistanceFromOtherPlanet < 3)
                        continue; //don't do this to close stuff

                    if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                        continue;

                    if (planet.CommandPosts.Count == 0)
                        loc = planet.OrbitalCommandStation.LocationCenter;
                    else
                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                    AIBuyShip(ForegroundObjectType.DataCenter, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    basesToSeed++;
                    // Unlike the factory block, there is no fallback pass, so a small map may end
                    // with fewer than maxToSeed.
                    if (basesToSeed >= maxToSeed)
                        break;
                }

                SetAICapture(player, ForegroundObjectType.DataCenter);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AdvancedResearchStation) && !Game.Instance.Options.Campaign.IsDefender)
            {
                // Only player number 8 seeds research stations. Each station's owner is drawn with
                // mapRandom.Next(8, players.Length), so they go to player numbers from 8 up to the
                // last player, not necessarily to this player.
                if (player.Number == 8)
                {
                    //We used to do it like this, as follows, which made sense at the time!
                    //        Barren Archive 1             
                    //     Mundane Archive 1 Mundane Archive 2
                    //  Arid Archive 1 Arid Archive 2 Arid Archive 3
                    //So a fort that had an AdvRes would be surrounded in a ring by others, 
                    //-this made it harder for a player who came in from the OCS side to
                    //-identify high-level things that they needed to go around in order to 
                    //-go for the tech victory/murder everyone with labcounts. So I'm gonna
                    //-make it more "fair" from that standpoint -doesnt make it easier, just
                    //-means you'll have to cover more area to find it.

                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    // Randomizing the team list sets which planets are tried first. The same list
                    // is randomized again in the later rounds.
                    Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                    Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                    Configuration.Randomize(allNonNeutralPlanets, mapRandom);

                    // planetsDone marks planets that already got a station this round, so later
                    // loops skip them and their direct neighbours.
                    Dictionary<Planet, bool> planetsDone = new Dictionary<Planet, bool>();

                    // researchStationsToSeed counts stations placed in this round, starting with
                    // the low-difficulty one below.
                    int researchStationsToSeed = 0;
                    FillViableGoodCapturablesLocation(tempPlanetList, allNonNeutralPlanets);
                    // When the highest AI difficulty is below 7, one station goes first on the
                    // first listed planet at distance exactly 2. This branch places at most one
                    // and marks it in planetsDone.
                    if (topDiff < 7)
                    {//on low difficulties, we want the top labs to be way out there on the edge
                        foreach(Planet planet in tempPlanetList)
                        {
                            if (planet.DistanceFromOtherPlanet != 2)
                                continue;

                            planetsDone[planet] = true;
                            AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            researchStationsToSeed++;
                            break;
                        }
                    }
                    bool foundSomething = false;
                    int maxToSeed = 5;
                    // Main pass: up to maxToSeed (5) stations in total, counting the one above. It
                    // uses planets with a station at distance 2 or more, neither home nor core. A
                    // planet linked to an already chosen planet is skipped, so no two stations
                    // from this pass sit next to each other.
                    foreach (Planet planet in tempPlanetList)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //don't do this to close stuff

                        if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)  //try not to do this to exodus planets
                            continue;

                        if (planetsDone.ContainsKey(planet))
                            continue;

                        //try not to have more than one in a cluster
                        foundSomething = false;
                        foreach(Planet linked in planet.LinkedPlanets)
                        {
                            if (planetsDone.ContainsKey(linked))
                            {
                                foundSomething = true;
                                break;
                            }
                        }

                        if (foundSomething)
                            continue;

                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                        planetsDone[planet] = true;
                        AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        researchStationsToSeed++;
                        if (researchStationsToSeed >= maxToSeed)
                            break;
                    }
                    // Top-up pass while still short of 5: distance 3 or more, still excluding
                    // home, core and chosen planets, but with no neighbour test.
                    if (researchStationsToSeed < maxToSeed)
                    {
                        foreach (Planet planet in tempPlanetList)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.DistanceFromOtherPlanet < 3)
                                continue; //don't do this to close stuff

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)  //try not to do this to exodus planets
                                continue;

                            if (planetsDone.ContainsKey(planet))
                                continue;

                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                            planetsDone[planet] = true;
                            AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            researchStationsToSeed++;
                            if (researchStationsToSeed >= 5)
                                break;
                        }
                    }

                    // numHumans starts at 5 and subtracts each AI-type player's
                    // AdvancedResearchStation count from UnitTypeCounts. firstHuman records the
                    // first Player-type entry.
                    int numHumans = 5;
                    Player firstHuman = null;
                    foreach(Player pla in Game.Instance.players)
                    {
                        if (pla.Type == PlayerType.Player && firstHuman == null)
                            firstHuman = pla;

                        if (pla.Type != PlayerType.AI)
                            continue;

                        numHumans -= pla.UnitTypeCounts[(int)ForegroundObjectType.AdvancedResearchStation];
                    }

                    //start making extra if there are actual human players
                    if (numHumans > 0)
                    {
                        // With stations still owed, the count grows by the first human's home
                        // station count (at least 1) and shrinks by their unlocked bonus ship type
                        // count. Example: 5 - 3 = 2, plus 1 home station is 3, minus 2 bonus types
                        // leaves 1.
                        int humanHomeWorldCount = firstHuman.CommandStationsHome.Count;
                        if (humanHomeWorldCount < 1)
                            humanHomeWorldCount = 1;
                        numHumans += humanHomeWorldCount;
                        numHumans -= firstHuman.GetUnlockedBonusShipTypesCount();
                    }

                    // Extra stations go through up to four passes of loosening strictness, each
                    // stopping once numHumans reaches 0. The passes are: distance 2 with no chosen
                    // neighbour; then distance 3 without the neighbour test; then any station
                    // planet not yet chosen; then any station planet, repeated while passes still
                    // place.
                    if (numHumans > 0)
                    { //apparently at least one human is playing

                        // planetsDone is replaced by a fresh dictionary, so planets chosen in the
                        // first round are not excluded from this extra round.
                        planetsDone = new Dictionary<Planet, bool>();

                        foundSomething = false;
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        // tempPlanetList is refilled from the newly randomized team list before
                        // the strict pass.
                        FillViableGoodCapturablesLocation(tempPlanetList, allNonNeutralPlanets);
                        foreach (Planet planet in tempPlanetList)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.DistanceFromOtherPlanet < 2)
                                continue; //don't do this to close stuff

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                                continue;

                            if (planetsDone.ContainsKey(planet))
                                continue;

                            //try not to have more than one in a cluster
                            foundSomething = false;
                            foreach (Planet linked in planet.LinkedPlanets)
                            {
                                if (planetsDone.ContainsKey(linked))
                                {
                                    foundSomething = true;
                                    break;
                                }
                            }

                            if (foundSomething)
                                continue;

                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                            planetsDone[planet] = true;
                            AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            numHumans--;
                            if (numHumans <= 0)
                                break;
                        }

                        // The second extra pass walks allNonNeutralPlanets directly, not
                        // tempPlanetList, and drops the neighbour test.
                        if (numHumans > 0)
                        {
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            //next, go again and take anywhere except home worlds (and ignore the linked planets or planetsDone bits)
                            foreach (Planet planet in allNonNeutralPlanets)
                            {
                                if (planet.OrbitalCommandStation == null)
                                    continue; //nothing to do

                                if (planet.DistanceFromOtherPlanet < 3)
                                    continue; //don't do this to close stuff

                                if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                                    continue;

                                if (planetsDone.ContainsKey(planet))
                                    continue;

                                if (planet.CommandPosts.Count == 0)
                                    loc = planet.OrbitalCommandStation.LocationCenter;
                                else
                                    loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                                planetsDone[planet] = true;
                                AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                                numHumans--;
                                if (numHumans <= 0)
                                    break;
                            }
                        }

                        // The third extra pass keeps only the station test and the planetsDone
                        // test, so home and core planets may now receive stations.
                        if (numHumans > 0)
                        {
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            //next, go again and take anywhere except planets already handled
                            foreach (Planet planet in allNonNeutralPlanets)
                            {
                                if (planet.OrbitalCommandStation == null)
                                    continue; //nothing to do

                                if (planetsDone.ContainsKey(planet))
                                    continue;

                                if (planet.CommandPosts.Count == 0)
                                    loc = planet.OrbitalCommandStation.LocationCenter;
                                else
                                    loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                                planetsDone[planet] = true;
                                AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                                numHumans--;
                                if (numHumans <= 0)
                                    break;
                            }
                        }

                        // The last extra pass ignores planetsDone too, so one planet can take
                        // several stations.
                        if (numHumans > 0)
                        {
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            int lastCheck = 0;
                            // lastCheck ends the loop when a full pass leaves numHumans unchanged,
                            // which happens only when no listed planet has a station.
                            while (numHumans > 0 && lastCheck != numHumans)
                            {
                                lastCheck = numHumans;
                                foreach (Planet planet in allNonNeutralPlanets)
                                {
                                    if (planet.OrbitalCommandStation == null)
                                        continue; //nothing to do
                                    
                                    if (planet.CommandPosts.Count == 0)
                                        loc = planet.OrbitalCommandStation.LocationCenter;
                                    else
                                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                                    planetsDone[planet] = true;
                                    AIBuyShip(ForegroundObjectType.AdvancedResearchStation, mapRandom.Next(8, Game.Instance.players.Length), planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                                    numHumans--;
                                    if (numHumans <= 0)
                                        break;
                                }
                            }
                        }
                    }
                }

                SetAICapture(player, ForegroundObjectType.AdvancedResearchStation);
            }

            // The IonCannonIII key covers both the tier II and tier III cannons placed here.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.IonCannonIII))
            {
                // From difficulty 3, numToSeed is 1, becomes 2 at 9 and 3 at 10. Each qualifying
                // planet gets that many tries.
                if (player.AIDifficulty >= 3)
                {
                    int numToSeed = 1;
                    if (player.AIDifficulty >= 9)
                        numToSeed++;
                    if (player.AIDifficulty >= 10)
                        numToSeed++;
                    bool inRangeOfHumans = false;
                    // Uses the list in whatever order earlier blocks left, because this block does
                    // not randomize it.
                    foreach (Planet planet in allControlledPlanets)
                    {
                        // Only planets this player controls directly and that have a station
                        // qualify.
                        if (planet.OrbitalCommandStation == null || planet.ControllingPlayer != player.Number)
                            continue;

                        inRangeOfHumans = false;
                        // A planet linked to a home planet of players 0 to 7 gets no ion cannons.
                        foreach (Planet plan in planet.LinkedPlanets)
                        {
                            if (plan.PlayerHomePlanet >= 0 && plan.PlayerHomePlanet < 8)
                            {
                                inRangeOfHumans = true;
                                break;
                            }
                        }
                        if (inRangeOfHumans)
                            continue;

                        for (int i = 0; i < numToSeed; i++)
                        {
                            // The anchor post is drawn on each try, so repeated cannons on one
                            // planet may sit on different posts.
                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                            // Home planets and planets with upgrade amount 2 get IonCannonIII on
                            // every try. Core planets get IonCannonII. Upgrade-1 planets get one
                            // at difficulty 5 or more when Next(0, 100) exceeds 57 minus
                            // difficulty: at difficulty 7 that means above 50, 49 chances in 100.
                            // The roll is drawn only for non-core planets reaching it.
                            if (planet.PlayerHomePlanet >= 0 || planet.AIUpgradeTechLevelAmount == 2)
                                AIBuyShip(ForegroundObjectType.IonCannonIII, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            else if (planet.IsCoreAIPlanet || (planet.AIUpgradeTechLevelAmount == 1 && player.AIDifficulty >= 5 && mapRandom.Next(0, 100) > 57 - player.AIDifficulty))
                                AIBuyShip(ForegroundObjectType.IonCannonII, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        }
                    }

                }

                SetAICapture(player, ForegroundObjectType.IonCannonIII);
            }

            // IonCannonIV appears from difficulty 6, at station planets that pass a chance roll
            // and are not linked to a player 0 to 7 home planet.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.IonCannonIV))
            {
                if (player.AIDifficulty >= 6)
                {
                    // chanceToSeed is difficulty times 10, read against a roll out of 400.
                    int chanceToSeed = (player.AIDifficulty * 10).IntValue;

                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    bool inRangeOfHumans = false;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue;

                        // A roll of Next(0, 400) above chanceToSeed skips the planet, so
                        // difficulty 8 keeps it on 0 to 80, 81 chances in 400. The roll comes
                        // before the neighbour test, so every station planet consumes one draw.
                        if (mapRandom.Next(0, 400) > chanceToSeed)
                            continue;

                        inRangeOfHumans = false;
                        foreach (Planet plan in planet.LinkedPlanets)
                        {
                            if (plan.PlayerHomePlanet >= 0 && plan.PlayerHomePlanet < 8)
                            {
                                inRangeOfHumans = true;
                                break;
                            }
                        }
                        if (inRangeOfHumans)
                            continue;

                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        // At most one tier IV cannon per planet, with no overall cap.
                        AIBuyShip(ForegroundObjectType.IonCannonIV, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                }

                SetAICapture(player, ForegroundObjectType.IonCannonIV);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.IonCannonV))
            {
                // IonCannonV starts at difficulty 7, with the same roll scheme out of 700.
                if (player.AIDifficulty >= 7)
                {
                    int chanceToSeed = (player.AIDifficulty * 10).IntValue;

                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    bool inRangeOfHumans = false;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue;

                        // At difficulty 7, chanceToSeed is 70, so rolls 0 to 70 keep the planet:
                        // 71 chances in 700.
                        if (mapRandom.Next(0, 700) > chanceToSeed)
                            continue;

                        inRangeOfHumans = false;
                        foreach (Planet plan in planet.LinkedPlanets)
                        {
                            if (plan.PlayerHomePlanet >= 0 && plan.PlayerHomePlanet < 8)
                            {
                                inRangeOfHumans = true;
                                break;
                            }
                        }
                        if (inRangeOfHumans)
                            continue;

                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.IonCannonV, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                }

                SetAICapture(player, ForegroundObjectType.IonCannonV);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.IonCannonVI))
            {
                // IonCannonVI starts at difficulty 8, with rolls out of 800.
                if (player.AIDifficulty >= 8)
                {
                    int chanceToSeed = (player.AIDifficulty * 10).IntValue;

                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    bool inRangeOfHumans = false;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue;

                        // At difficulty 8, rolls 0 to 80 keep the planet: 81 chances in 800.
                        if (mapRandom.Next(0, 800) > chanceToSeed)
                            continue;

                        inRangeOfHumans = false;
                        foreach (Planet plan in planet.LinkedPlanets)
                        {
                            if (plan.PlayerHomePlanet >= 0 && plan.PlayerHomePlanet < 8)
                            {
                                inRangeOfHumans = true;
                                break;
                            }
                        }
                        if (inRangeOfHumans)
                            continue;

                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.IonCannonVI, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                }

                SetAICapture(player, ForegroundObjectType.IonCannonVI);
            }

            // AI eyes appear from difficulty 6 at the station of non-home planets that are not
            // linked to a player 0 to 7 home planet.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AIEye))
            {
                if (player.AIDifficulty >= 6)
                {
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);

                    // numEyes = difficulty * (planets / EyeFrequencyDivisor), at least 1.
                    // Difficulty 8 on 100 planets with divisor 40 gives 8 * 2.5 = 20.
                    int planetDiv = player.AITypeData.EyeFrequencyDivisor;

                    int numEyes = (player.AIDifficulty * ((FInt)numNonObstaclesAndOffroadPlanets / (FInt)planetDiv)).IntValue;
                    if (numEyes < 1)
                        numEyes = 1;

                    // The eye type is drawn per planet from the AIEyes category, so one map can
                    // mix several eye types.
                    List<ForegroundObjectType> eyesAvailable = player.AIBuyCategoriesBase[(int)BuyCategory.AIEyes].SubTypes;

                    ForegroundObjectType chosenType;
                    // One eye per planet in randomized order until numEyes is spent. Home planets
                    // are skipped before the count test, so they never use up the count.
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.PlayerHomePlanet >= 0)
                            continue;

                        if (numEyes <= 0)
                            break;

                        bool inRangeOfHumans = false;
                        foreach (Planet plan in planet.LinkedPlanets)
                        {
                            if (plan.PlayerHomePlanet >= 0 && plan.PlayerHomePlanet < 8)
                            {
                                inRangeOfHumans = true;
                                break;
                            }
                        }
                        if (inRangeOfHumans)
                            continue;
                        
                        // Eyes always sit at the orbital station, never on a command post.
                        loc = planet.OrbitalCommandStation.LocationCenter;
                        chosenType = eyesAvailable[mapRandom.Next(0, eyesAvailable.Count)];
                        AIBuyShip(chosenType, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        numEyes--;
                    }
                }

                SetAICapture(player, ForegroundObjectType.AIEye);
            }

            // Forcefields need the HasHeavyDefense option. Without it the whole block is skipped
            // and its key is not recorded.
            if (Game.Instance.Options.HasHeavyDefense && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.ForceFieldGenerator))
            {
                if (player.AIDifficulty >= 3)
                {
                    int flatFFPerPlanet;

                    // numFFToMake counts planets, not forcefields. Difficulty 6 with multiplier 1
                    // gives 12 planets, each receiving its own per-planet count.
                    int numFFToMake = (player.AIDifficulty * player.AITypeData.NumberOfPlanetsToGetExtraForcefieldsMultiplier * 2).IntValue;
                
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    // locsToAvoid holds command post indexes already used on the current planet,
                    // so each forcefield there sits on a different post.
                    Dictionary<int, bool> locsToAvoid = new Dictionary<int, bool>();
                    int stackDex = 0;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue;

                        if (numFFToMake <= 0)
                            break;

                        // Next(1, 3) gives 1 or 2, times NumberOfForcefieldsPerPlanetMulitplier.
                        flatFFPerPlanet = (mapRandom.Next(1, 3) * player.AITypeData.NumberOfForcefieldsPerPlanetMulitplier).IntValue;

                        ForegroundObjectType chosenType;
                        // Tech 1 gives AIForceField, tech 2 gives II, and any other value gives
                        // III. A planet that was originally a home planet uses CoreAIForceField
                        // instead.
                        switch (planet.AIOriginalTechLevel)
                        {
                            case 1: chosenType = ForegroundObjectType.AIForceField; break;
                            case 2: chosenType = ForegroundObjectType.AIForceFieldII; break;
                            default: chosenType = ForegroundObjectType.AIForceFieldIII; break;
                        }
                        if (planet.WasOriginallyHomePlanet)
                            chosenType = ForegroundObjectType.CoreAIForceField;

                        // Cleared for each planet, so post indexes used on one planet do not block
                        // another.
                        locsToAvoid.Clear();
                        stackDex = 0;

                        while (flatFFPerPlanet > 0)
                        {
                            // A planet with no posts stacks all its forcefields on the station.
                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                            {
                                stackDex = mapRandom.Next(0, planet.CommandPosts.Count);
                                // Redraws until an unused post index appears. Once every index is
                                // used, stackDex becomes -1 and the planet stops taking
                                // forcefields, even if its per-planet count remains.
                                while (locsToAvoid.ContainsKey(stackDex))
                                {
                                    stackDex = mapRandom.Next(0, planet.CommandPosts.Count);
                                    if (locsToAvoid.Count >= planet.CommandPosts.Count)
                                    {
                                        stackDex = -1; //avoid infinite loop issues
                                        break;
                                    }
                                }

                                if (stackDex < 0)
                                    break;

                                locsToAvoid[stackDex] = true;

                                loc = planet.CommandPosts[stackDex].LocationCenter;
                                
                            }

                            AIBuyShip(chosenType, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                            flatFFPerPlanet--;
                        }

                        // A planet uses one unit of numFFToMake however many forcefields it
                        // received.
                        numFFToMake--;

                        if (numFFToMake <= 0)
                            break;
                    }


                }

                SetAICapture(player, ForegroundObjectType.ForceFieldGenerator);
            }

            if (Game.Instance.Options.HasHeavyDefense && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.Fortress))
            {
                if (player.AIDifficulty >= 4)
                {
                    // flatFortressesToMake = difficulty / 2 *
                    // NumberOfPlanetsToGetExtraFortressesMultiplier * planetScalar. Difficulty 8
                    // with multiplier 1 on 40 planets (scalar 0.5) gives 4 * 1 * 0.5 = 2.
                    int flatFortressesToMake = (player.AIDifficulty / (FInt)2 * player.AITypeData.NumberOfPlanetsToGetExtraFortressesMultiplier * planetScalar).IntValue;
                    
                    
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    // One fortress per station planet in randomized order until the count is
                    // spent.
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (flatFortressesToMake <= 0)
                            break;

                        if (planet.OrbitalCommandStation == null)
                            continue;

                        ForegroundObjectType chosenType;
                        // Tech 1 or 2 gives AIFortressI and anything else AIFortressII. An
                        // originally-home planet then takes FortressII instead.
                        switch (planet.AIOriginalTechLevel)
                        {
                            case 1:
                            case 2: chosenType = ForegroundObjectType.AIFortressI; break;
                            default: chosenType = ForegroundObjectType.AIFortressII; break;
                        }

                        if (chosenType == ForegroundObjectType.None)
                            continue;

                        if (planet.WasOriginallyHomePlanet)
                            chosenType = ForegroundObjectType.FortressII;

                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(chosenType, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        flatFortressesToMake--;

                        if (flatFortressesToMake <= 0)
                            break;
                    }
                }

                SetAICapture(player, ForegroundObjectType.Fortress);
            }

            // Wormhole defences go at every wormhole of the player's station planets, from
            // difficulty 4 or for mine-enthusiast player types. Planet kind sets the category,
            // counts and chances. Each wormhole may get a batch of non-mine defenders, a batch of
            // one mine type, or both.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.TachyonBeamEmitter))
            {
                if (player.AIDifficulty >= 4 || player.AITypeData.GetsMineEnthusiastLogic)
                {
                    // tried is declared outside the loops but is set for each wormhole before the
                    // tests that read it.
                    bool tried = false;
                    bool checkBonusMines = false;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        // Only planets this player controls directly, with a station, qualify.
                        if (planet.OrbitalCommandStation == null || planet.ControllingPlayer != player.Number)
                            continue;

                        List<ForegroundObjectType> typesNonMine;
                        int buyCount;
                        int buyCountMax;
                        int chanceToBuild;
                        int buyMine;
                        int mineBuyNum;
                        int mineBuyNumMax;
                        int chanceToAddBonusNonMine;
                        bool tryAddBonusMines;
                        if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                        {
                            // Core and home planets use WormholeDefenseCore, tech-2 planets use
                            // WormholeDefenseII, and the rest use WormholeDefenseI. The counts scale
                            // with StartupEffectiveAIDifficulty, not AIDifficulty.
                            typesNonMine = player.AIBuyCategoriesBase[(int)BuyCategory.WormholeDefenseCore].SubTypes; //four
                            // Example with StartupEffectiveAIDifficulty 8 on a core or home
                            // planet: buyCount 8, buyCountMax from Next(8, 16) so 8 to 15,
                            // mineBuyNum 8 and mineBuyNumMax from Next(8, 13).
                            buyCount = player.StartupEffectiveAIDifficulty.IntValue;
                            buyCountMax = mapRandom.Next(buyCount, buyCount + player.StartupEffectiveAIDifficulty.IntValue);
                            mineBuyNum = player.StartupEffectiveAIDifficulty.IntValue;
                            mineBuyNumMax = mapRandom.Next(mineBuyNum, mineBuyNum + 5);
                            // Core and home planets always build (chance 100), roll 30 for mines
                            // and allow both batches at once.
                            chanceToBuild = 100;
                            buyMine = 30; //chance to hit the mines type
                            tryAddBonusMines = true;
                        }
                        else if (planet.AIUpgradeTechLevelAmount == 2)
                        {
                            typesNonMine = player.AIBuyCategoriesBase[(int)BuyCategory.WormholeDefenseII].SubTypes; //three
                            // Upgrade-2 planets use half the counts, build chance 95 and mine
                            // chance 20. At effective difficulty 8, buyCount is 4 and buyCountMax
                            // lies between 4 and 7.
                            buyCount = (player.StartupEffectiveAIDifficulty / 2).IntValue;
                            buyCountMax = mapRandom.Next(buyCount, buyCount + (player.StartupEffectiveAIDifficulty / 2).IntValue);
                            mineBuyNum = (player.StartupEffectiveAIDifficulty * FInt.FromParts(0, 800)).IntValue;
                            mineBuyNumMax = mapRandom.Next(mineBuyNum, mineBuyNum + 4);
                            chanceToBuild = 95;

                            buyMine = 20; //chance to hit the mines type
                            tryAddBonusMines = true;
                        }
                        else if (planet.AIUpgradeTechLevelAmount == 1)
                        {
                            typesNonMine = player.AIBuyCategoriesBase[(int)BuyCategory.WormholeDefenseI].SubTypes; //two
                            // Upgrade-1 planets use a third of the counts, build chance 80 and
                            // mine chance 10, without bonus mines, so a successful mine roll
                            // replaces the defender batch.
                            buyCount = (player.StartupEffectiveAIDifficulty / 3).IntValue;
                            buyCountMax = mapRandom.Next(buyCount, buyCount + (player.StartupEffectiveAIDifficulty / 3).IntValue);
                            mineBuyNum = (player.StartupEffectiveAIDifficulty * FInt.FromParts(0, 600)).IntValue;
                            mineBuyNumMax = mapRandom.Next(mineBuyNum, mineBuyNum + 3);
                            chanceToBuild = 80;

                            buyMine = 10; //chance to hit the mines type
                            tryAddBonusMines = false;
                        }
                        else //rim worlds
                        {
                            // Unupgraded rim planets are skipped when Next(0, 100) exceeds
                            // difficulty * 3. At difficulty 7 they are kept on rolls 0 to 21, 22
                            // chances in 100.
                            if (mapRandom.Next(0, 100) > player.AIDifficulty * 3)
                                continue;

                            typesNonMine = player.AIBuyCategoriesBase[(int)BuyCategory.WormholeDefenseI].SubTypes; //two
                            // Rim planets that pass use a quarter of the counts, build chance 30
                            // and mine chance 40.
                            buyCount = (player.StartupEffectiveAIDifficulty / 4).IntValue;
                            buyCountMax = mapRandom.Next(buyCount, buyCount + (player.StartupEffectiveAIDifficulty / 4).IntValue);
                            mineBuyNum = (player.StartupEffectiveAIDifficulty * FInt.FromParts(0, 400)).IntValue;
                            mineBuyNumMax = mapRandom.Next(mineBuyNum, mineBuyNum + 2);
                            chanceToBuild = 30;

                            buyMine = 40; //chance to hit the mines type
                            tryAddBonusMines = false;
                        }

                        // The mine category is the same for every planet tier.
                        List<ForegroundObjectType> typesMine = player.AIBuyCategoriesBase[(int)BuyCategory.Mines].SubTypes; //mines

                        // Mine enthusiasts double both mine counts on every tier, after the tier
                        // values are set.
                        if (player.AITypeData.GetsMineEnthusiastLogic)
                        {
                            mineBuyNum *= 2;
                            mineBuyNumMax *= 2;
                        }

                        // The counts and chances chosen above apply to every wormhole on this
                        // planet, but each wormhole rolls separately.
                        foreach (OtherObject wormhole in planet.FgWormholes)
                        {
                            // A roll above chanceToBuild skips the wormhole. For mine enthusiasts
                            // the miss only clears tryAddBonusMines; the branch just below then
                            // sets tried and tryAddBonusMines to true for them.
                            if (mapRandom.Next(0, 100) > chanceToBuild)
                            {
                                //try again, now that some are mandating higher spawns at lower intensities
                                if (player.AITypeData.GetsMineEnthusiastLogic)
                                    tryAddBonusMines = false;
                                else
                                    continue;
                            }

                            loc = wormhole.LocationCenter;
                            // subBuy is drawn between buyCount and buyCountMax inclusive, since
                            // the upper argument has 1 added.
                            int subBuy = mapRandom.Next(buyCount, buyCountMax + 1);

                            if (player.AITypeData.GetsMineEnthusiastLogic)
                            {
                                tried = true;
                                tryAddBonusMines = true;
                            }
                            else
                                tried = mapRandom.Next(0, 100) <= buyMine;
                            // Unless both the cloaking and the mines options are on, no mines are
                            // placed and only the non-mine batch can happen.
                            if (!Game.Instance.Options.HasCloaking || !Game.Instance.Options.HasMines) //do not go it
                            {
                                tried = false;
                                tryAddBonusMines = false;
                            }
                            // The defender batch is placed when the mine roll failed, or when it
                            // succeeded and bonus mines are allowed. A core planet whose mine roll
                            // succeeds gets both batches; an upgrade-1 planet gets mines instead.
                            if (!tried || (tried && tryAddBonusMines)) //add to the list either the non-minesweepers, or the regular losweepers if one of the switches didn't trigger
                            {
                                if (typesNonMine.Count > 0)
                                {
                                    for (int i = 0; i < subBuy; i++)
                                        AIBuyShip(typesNonMine[mapRandom.Next(0, typesNonMine.Count)], player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                                }
                            }
                            // The mine batch repeats one randomly chosen mine type between
                            // mineBuyNum and mineBuyNumMax times at the wormhole.
                            if ((tried || checkBonusMines) && typesMine.Count > 0)//add the minesweepers!
                            {
                                ForegroundObjectType chosenMine = typesMine[mapRandom.Next(0, typesMine.Count)];
                                chanceToAddBonusNonMine = mapRandom.Next(mineBuyNum, mineBuyNumMax + 1);
                                if (!tried)
                                    checkBonusMines = false;
                                for (int i = 0; i < chanceToAddBonusNonMine; i++)
                                    AIBuyShip(chosenMine, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                                if (player.AITypeData.GetsMineEnthusiastLogic)
                                    tryAddBonusMines = true;
                            }
                        }
                        
                    }
                }

                SetAICapture(player, ForegroundObjectType.TachyonBeamEmitter);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.WormholeCommandPost))
            {
                // From difficulty above 3: one post per wormhole, 2 for GetsExtraWormholePosts
                // types, plus one more at difficulty 8.
                // NeverGetsMoreThanOneWormholePostPerWormhole then forces 1 whatever came before.
                if (player.AIDifficulty > 3)
                {
                    int numToSeed = 1;
                    if (player.AITypeData.GetsExtraWormholePosts)
                        numToSeed = 2;

                    if (player.AIDifficulty >= 8)
                        numToSeed++; //only radical worlds do two at a time anyway

                    if (player.AITypeData.NeverGetsMoreThanOneWormholePostPerWormhole)
                        numToSeed = 1;

                    int numEach = 0;
                    // eyesAvailable holds only WormholeCommandPost. For types that use normal
                    // guard posts, it is replaced per planet by the subcommander's non-core guard
                    // post list.
                    List<ForegroundObjectType> eyesAvailable = null;
                    if (!player.AITypeData.UsesNormalGuardPostsInsteadOfWormholeGuardPosts)
                    {
                        eyesAvailable = new List<ForegroundObjectType>();
                        eyesAvailable.Add(ForegroundObjectType.WormholeCommandPost);
                    }
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null || planet.ControllingPlayer != player.Number)
                            continue;

                        int canOnlyPickFirstTypeBeforeGuardPostCount = 0;

                        //false in this one because it's not supposed to be a guard post 
                        if (player.AITypeData.UsesNormalGuardPostsInsteadOfWormholeGuardPosts)
                            eyesAvailable = AISubcommanderTypeData.Lookup[(int)planet.SubcommanderType].GetNonCoreGuardPostTypes(planet, mapRandom, out canOnlyPickFirstTypeBeforeGuardPostCount);

                        // Per-wormhole count: the base count, plus 3 on originally-home planets
                        // and 1 on core planets. A base of 2 on a core planet that was originally
                        // a home planet gives 6.
                        numEach = numToSeed;
                        if (planet.WasOriginallyHomePlanet)
                            numEach += 3;
                        if (planet.IsCoreAIPlanet)
                            numEach++;

                        // When the subcommander forces a first type, draws start at index 1, so
                        // that first type is kept out of the wormhole posts.
                        bool addExtraWormholeHat = canOnlyPickFirstTypeBeforeGuardPostCount > 0;

                        foreach (OtherObject fgo in planet.FgWormholes)
                        {
                            // Wormholes leading to an offroad planet get no posts. The chain of
                            // null tests passes over wormholes that lack mobile or wormhole data.
                            if (fgo.MobileData != null && fgo.MobileData.WormholeData != null && fgo.MobileData.WormholeData.WormholeEndpoint != null && fgo.MobileData.WormholeData.WormholeEndpoint.IsOffroad)
                                continue; //never do it to the offroads!

                            loc = fgo.LocationCenter;

                            for (int i = 0; i < numEach; i++)
                            {
                                // The type is drawn afresh for each post, so one wormhole can hold
                                // a mix of types.
                                ForegroundObjectType type = eyesAvailable[mapRandom.Next(addExtraWormholeHat ? 1 : 0, eyesAvailable.Count)];
                                AIBuyShip(type, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            }
                        }
                    }
                }

                SetAICapture(player, ForegroundObjectType.WormholeCommandPost);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.MineLayer))
            {
                // Count by difficulty band: 3 at 10 or more, 2 at 7, 1 at 4, and 0 below 4.
                int numToSeed = player.AIDifficulty >= 10 ? 3 : player.AIDifficulty >= 7 ? 2 : player.AIDifficulty >= 4 ? 1 : 0;
                if (numToSeed > 0)
                {
                    foreach (Planet planet in allControlledPlanets)
                    {
                        // Only planets whose TeamUnits[1].EnemyMines list is non-empty take them.
                        // They go at the station, and the type is the first subtype of category
                        // index 55.
                        if (planet.OrbitalCommandStation == null || planet.TeamUnits[1].EnemyMines.Count == 0)
                            continue;

                        loc = planet.OrbitalCommandStation.LocationCenter;
                        for (int i = 0; i < numToSeed; i++)
                            AIBuyShip(buyCategories[55].SubTypes[0], player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }
                }

                SetAICapture(player, ForegroundObjectType.MineLayer);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AIGuardianTachyon))
            {
                ForegroundObjectType typeForGT = ForegroundObjectType.AIGuardianTachyon;
                // Tachyon guardians need the cloaking option. The key is recorded even when the
                // option is off.
                if (Game.Instance.Options.HasCloaking)
                {
                    bool inRangeOfHumans = false;
                    // One guardian per wormhole on station planets the player controls directly
                    // that are not linked to a player 0 to 7 home planet.
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null || planet.ControllingPlayer != player.Number)
                            continue;

                        inRangeOfHumans = false;
                        foreach (Planet plan in planet.LinkedPlanets)
                        {
                            if (plan.PlayerHomePlanet >= 0 && plan.PlayerHomePlanet < 8)
                            {
                                inRangeOfHumans = true;
                                break;
                            }
                        }
                        if (inRangeOfHumans)
                            continue;

                        // Home and core planets get tier V. Other planets follow their tech level,
                        // with anything outside 2 to 5 getting tier I.
                        if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                            typeForGT = ForegroundObjectType.AIGuardianTachyonV;
                        else
                        {
                            switch (planet.AIOriginalTechLevel)
                            {
                                case 2: typeForGT = ForegroundObjectType.AIGuardianTachyonII; break;
                                case 3: typeForGT = ForegroundObjectType.AIGuardianTachyonIII; break;
                                case 4: typeForGT = ForegroundObjectType.AIGuardianTachyonIV; break;
                                case 5: typeForGT = ForegroundObjectType.AIGuardianTachyonV; break;
                                default: typeForGT = ForegroundObjectType.AIGuardianTachyon; break;
                            }
                        }
                        foreach (OtherObject fgo in planet.FgWormholes)
                        {
                            AIBuyShip(typeForGT, player.Number, planet.PlanetNumber, fgo.LocationCenter, -1, AIBuyShipType.ExistedSinceStart);
                        }
                    }
                }

                SetAICapture(player, ForegroundObjectType.AIGuardianTachyon);
            }


            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AIGuardianArtillery))
            {
                List<ForegroundObjectType> typesToChoose = null;
                // buyCount is 1, plus 1 at difficulty 8 and 1 more at 10, and becomes 0 at 5 or
                // below. Starship-only types get none; guardian-only types get at least 1,
                // tripled, so difficulty 5 gives 3 and difficulty 10 gives 9.
                int buyCount = 1;
                if (player.AIDifficulty >= 8)
                    buyCount++;
                if (player.AIDifficulty >= 10)
                    buyCount++;
                if (player.AIDifficulty <= 5)
                    buyCount = 0;

                if (player.AITypeData.UsesOnlyStarships && !player.AITypeData.UsesOnlyGuardians)
                    buyCount = 0;
                else if (player.AITypeData.UsesOnlyGuardians)
                {
                    if (buyCount < 1)
                        buyCount = 1;
                    buyCount *= 3;
                }

                if (buyCount > 0)
                {
                    // usagePerFgo rises with difficulty in four FInt.FromParts steps. It is the
                    // allowance earned per counted post.
                    FInt usagePerFgo;
                    if (player.AIDifficulty <= 7)
                        usagePerFgo = FInt.FromParts(0, 250);
                    else if (player.AIDifficulty <= 8)
                        usagePerFgo = FInt.FromParts(0, 275);
                    else if (player.AIDifficulty <= 9)
                        usagePerFgo = FInt.FromParts(0, 300);
                    else
                        usagePerFgo = FInt.FromParts(0, 325);

                    // usageLeft carries across planets, so a fraction left on one planet adds to
                    // the next planet's allowance.
                    FInt usageLeft = Mat.Zero;
                    bool inRangeOfHumans = false;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null || planet.ControllingPlayer != player.Number)
                            continue;

                        inRangeOfHumans = false;
                        foreach (Planet plan in planet.LinkedPlanets)
                        {
                            if (plan.PlayerHomePlanet >= 0 && plan.PlayerHomePlanet < 8)
                            {
                                inRangeOfHumans = true;
                                break;
                            }
                        }
                        if (inRangeOfHumans)
                            continue;

                        // Home and core planets draw from AIGuardiansV. Others use a category one
                        // step below their tech level, with tech 2 and the default both at
                        // AIGuardiansI.
                        if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                            typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.AIGuardiansV].SubTypes;
                        else
                        {
                            switch (planet.AIOriginalTechLevel)
                            {
                                case 2: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.AIGuardiansI].SubTypes; break;
                                case 3: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.AIGuardiansII].SubTypes; break;
                                case 4: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.AIGuardiansIII].SubTypes; break;
                                case 5: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.AIGuardiansIV].SubTypes; break;
                                default: typesToChoose = player.AIBuyCategoriesBase[(int)BuyCategory.AIGuardiansI].SubTypes; break;
                            }
                        }

                        if (typesToChoose.Count > 0)
                        {
                            // goodFgos counts the station as 1 plus each command post that is not
                            // a special forces, no-AIP special forces or wormhole post.
                            int goodFgos = 1;
                            foreach (ForegroundObject fgo in planet.CommandPosts)
                            {
                                if (fgo.UnitData.Immutable.Type == ForegroundObjectType.SpecialForcesCommandPost || fgo.UnitData.Immutable.Type == ForegroundObjectType.SpecialForcesCommandPostNoAIP || fgo.UnitData.Immutable.Type == ForegroundObjectType.WormholeCommandPost)
                                    continue;

                                goodFgos++;
                            }
                            // Importance scales the allowance: very important triples it, and the
                            // two lower levels multiply by FInt.FromParts(2, 250) and
                            // FInt.FromParts(1, 500).
                            FInt scalar = usagePerFgo;
                            if (planet.GetIsAtVeryImportantToTheAI())
                                scalar *= (FInt)3;
                            else if (planet.GetIsAtLeastMildlyImportantToTheAI())
                                scalar *= FInt.FromParts(2, 250);
                            else if (planet.GetIsAtLeastSlightlyImportantToTheAI())
                                scalar *= FInt.FromParts(1, 500);
                            usageLeft += scalar * (FInt)goodFgos;
                            // An allowance strictly above 1 buys one group of buyCount guardians
                            // at the station. Counted posts then take one group each while at
                            // least 1 remains.
                            if (usageLeft > Mat.One)
                            {
                                usageLeft -= Mat.One;
                                for (int i = 0; i < buyCount; i++)
                                {
                                    AIBuyShip(typesToChoose[mapRandom.Next(0, typesToChoose.Count)], player.Number, planet.PlanetNumber, planet.OrbitalCommandStation.LocationCenter, planet.OrbitalCommandStation.FGObjectNumber, AIBuyShipType.ExistedSinceStart); 
                                }
                            }

                            // Post groups are placed in CommandPosts order, so with a small
                            // allowance the first listed posts get guardians.
                            foreach (ForegroundObject fgo in planet.CommandPosts)
                            {
                                if (fgo.UnitData.Immutable.Type == ForegroundObjectType.SpecialForcesCommandPost || fgo.UnitData.Immutable.Type == ForegroundObjectType.SpecialForcesCommandPostNoAIP || fgo.UnitData.Immutable.Type == ForegroundObjectType.WormholeCommandPost)
                                    continue;

                                if (usageLeft < Mat.One)
                                    break;
                                usageLeft -= Mat.One;

                                for (int i = 0; i < buyCount; i++)
                                {
                                    AIBuyShip(typesToChoose[mapRandom.Next(0, typesToChoose.Count)], player.Number, planet.PlanetNumber, fgo.LocationCenter, fgo.FGObjectNumber, AIBuyShipType.ExistedSinceStart);
                                }
                            }
                        }
                    }
                }

                SetAICapture(player, ForegroundObjectType.AIGuardianArtillery);
            }

            // Types seeded through SmallChanceToRandomlyAdd. The randomized list order decides
            // which type draws from mapRandom first, and each entry gets SetAICapture at the end
            // of stage 2 whether or not anything was placed.
            List<ForegroundObjectType> otherTypesWeCanSeedRandomly = new List<ForegroundObjectType>();
            otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.CaptiveHumanSettlement);
            otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.CounterSpy);
            otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.AISuperFortress);
            otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.PlanetaryCloaker);
            otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.AttritionEmitter);
            otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.AITroopAccelerator);
            // ZenithRemnant adds its structure types to the list.
            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
            {
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.RaidEngine);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.AlarmPost);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.AlarmPostSpecialForces);

                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.ZenithPowerGenerator);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.CoreWarheadInterceptor);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.RadarJammer);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.RadarJammerII);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.PlanetaryShieldBooster);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.NewPlanetaryArmorInhibitor);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.InterplanetaryMunitionsBooster);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.BlackHoleMachine);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.GravityDrillStation);

                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.ZenithReserveShipsI);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.ZenithReserveShipsII);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.ZenithReserveShipsIII);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.ZenithReserveShipsIV);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.ZenithReserveShipsV);


                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.DistributionNode);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.AICoProcessor);
                otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.AISuperTerminal);
            }
            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance])
            {
                // DireGuardianLair joins only with the lairs option, difficulty 7, and a load
                // version of -1 or at least 6035.
                if (Game.Instance.Options.HasDireGuardianLairs && player.AIDifficulty >= (FInt)7 && (LoadingExistingGameOfVersion == -1 || LoadingExistingGameOfVersion >= 6035))
                    otherTypesWeCanSeedRandomly.Add(ForegroundObjectType.DireGuardianLair);
            }

            // Randomizing the type list changes the draw order, and with it every random result
            // from here on.
            Configuration.Randomize(otherTypesWeCanSeedRandomly, mapRandom);
            Configuration.Randomize(otherTypesWeCanSeedRandomly, mapRandom);
            Configuration.Randomize(otherTypesWeCanSeedRandomly, mapRandom);


            // Bonus counts scale with planetScalar and are floored at 1. At 40 planets (0.5) they
            // are 2, 3, 4 and 6; at 80 or more they are 4, 6, 8 and 12.
            int base4Bonus = (planetScalar * 4).IntValue;
            if (base4Bonus < 1)
                base4Bonus = 1;

            int base6Bonus = (planetScalar * 6).IntValue;
            if (base6Bonus < 1)
                base6Bonus = 1;

            int base8Bonus = (planetScalar * 8).IntValue;
            if (base8Bonus < 1)
                base8Bonus = 1;

            int base12Bonus = (planetScalar * 12).IntValue;
            if (base12Bonus < 1)
                base12Bonus = 1;

            // Each case applies its own difficulty or size gate. The numeric arguments and
            // trailing flags are those of SmallChanceToRandomlyAdd, and tempPlanetList is passed
            // as its working list in most calls.
            foreach (ForegroundObjectType type in otherTypesWeCanSeedRandomly)
            {
                switch (type)
                {
                    case ForegroundObjectType.CaptiveHumanSettlement:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.CaptiveHumanSettlement, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, 2, 2, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList, true);
                        break;
                    case ForegroundObjectType.CounterSpy:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.CounterSpy, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, 2, 2, 200, AIBuyShipType.ExistedSinceStart);
                        break;
                    case ForegroundObjectType.AISuperFortress:
                        // The AISuperFortress call passes 1 where the settlement and counter spy
                        // calls pass 2.
                        SmallChanceToRandomlyAdd(ForegroundObjectType.AISuperFortress, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, 1, 2, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.PlanetaryCloaker:
                        if (player.AIDifficulty >= 4)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.PlanetaryCloaker, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, 2, 2, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.AttritionEmitter:
                        if (player.AIDifficulty >= 4)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.AttritionEmitter, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, 2, 2, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;


                    case ForegroundObjectType.AITroopAccelerator:
                        if (player.AIDifficulty >= 5)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.AITroopAccelerator, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 150, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.ZenithPowerGenerator:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithPowerGenerator, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 2, 30, AIBuyShipType.ExistedSinceStart, tempPlanetList, true);
                        break;
                    case ForegroundObjectType.RaidEngine:
                        if (player.AIDifficulty >= 7)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.RaidEngine, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 2, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.AlarmPost:
                        if (player.AIDifficulty >= 7)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.AlarmPost, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.AlarmPostSpecialForces:
                        if (player.AIDifficulty >= 7)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.AlarmPostSpecialForces, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;

                    case ForegroundObjectType.CoreWarheadInterceptor:
                        // A CoreWarheadInterceptor entry also makes an OrbitalMassDriver call with
                        // the same counts.
                        SmallChanceToRandomlyAdd(ForegroundObjectType.CoreWarheadInterceptor, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        SmallChanceToRandomlyAdd(ForegroundObjectType.OrbitalMassDriver, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.RadarJammer:
                        if (player.AIDifficulty >= 6)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.RadarJammer, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.RadarJammerII:
                        if (player.AIDifficulty >= 7)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.RadarJammerII, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 150, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.PlanetaryShieldBooster:
                        if (player.AIDifficulty >= 5)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.PlanetaryShieldBooster, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.NewPlanetaryArmorInhibitor:
                        if (player.AIDifficulty >= 5)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.NewPlanetaryArmorInhibitor, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.InterplanetaryMunitionsBooster:
                        if (player.AIDifficulty >= 7)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.InterplanetaryMunitionsBooster, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 2, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList, false, true);
                        break;
                    case ForegroundObjectType.BlackHoleMachine:
                        if (player.AIDifficulty >= 5)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.BlackHoleMachine, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base8Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList);
                        break;
                    case ForegroundObjectType.GravityDrillStation:
                        if (player.AIDifficulty >= 4)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.GravityDrillStation, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList, true, true);
                        break;
                    case ForegroundObjectType.ZenithReserveShipsI:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsI, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base6Bonus, 1, 50, AIBuyShipType.ExistedSinceStart, tempPlanetList, true);
                        break;
                    case ForegroundObjectType.ZenithReserveShipsII:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsII, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 75, AIBuyShipType.ExistedSinceStart, tempPlanetList, true);
                        break;
                    case ForegroundObjectType.ZenithReserveShipsIII:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsIII, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 100, AIBuyShipType.ExistedSinceStart, tempPlanetList, true);
                        break;
                    case ForegroundObjectType.ZenithReserveShipsIV:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsIV, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 150, AIBuyShipType.ExistedSinceStart, tempPlanetList, true);
                        break;
                    case ForegroundObjectType.ZenithReserveShipsV:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.ZenithReserveShipsV, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base4Bonus, 1, 200, AIBuyShipType.ExistedSinceStart, tempPlanetList, true);
                        break;

                    // DistributionNode makes three calls in a row with identical arguments, each a
                    // separate chance.
                    case ForegroundObjectType.DistributionNode:
                        SmallChanceToRandomlyAdd(ForegroundObjectType.DistributionNode, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base12Bonus, 1, 40, AIBuyShipType.ExistedSinceStart);
                        SmallChanceToRandomlyAdd(ForegroundObjectType.DistributionNode, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base12Bonus, 1, 40, AIBuyShipType.ExistedSinceStart);
                        SmallChanceToRandomlyAdd(ForegroundObjectType.DistributionNode, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, base12Bonus, 1, 40, AIBuyShipType.ExistedSinceStart);
                        break;
                    case ForegroundObjectType.AICoProcessor:
                        // AICoProcessor needs 40 or more usable planets and passes all three
                        // trailing flags.
                        if (numNonObstaclesAndOffroadPlanets >= 40)
                            SmallChanceToRandomlyAdd(ForegroundObjectType.AICoProcessor, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, 2, 1, 1, AIBuyShipType.ExistedSinceStart, tempPlanetList, true, false, true);
                        break;
                    case ForegroundObjectType.AISuperTerminal:
                        // AISuperTerminal is seeded only when the players at indexes 8 and 9 hold
                        // none, the map has at least 40 usable planets, and, for player 8 alone, a
                        // coin flip passes. Short-circuiting means only player 8 draws the flip.
                        if (numNonObstaclesAndOffroadPlanets >= 40 && Game.Instance.players[8].GetUnitTypeCount(ForegroundObjectType.AISuperTerminal) <= 0 && Game.Instance.players[9].GetUnitTypeCount(ForegroundObjectType.AISuperTerminal) <= 0 && (player.Number != 8 || mapRandom.NextBool()))
                            SmallChanceToRandomlyAdd(ForegroundObjectType.AISuperTerminal, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, 1, 1, 1, AIBuyShipType.ExistedSinceStart, tempPlanetList, true, true, true);
                        break;
                    case ForegroundObjectType.DireGuardianLair:
                        if (player.AIDifficulty >= 7)
                        {
                            // Lairs: one per 25 usable planets, plus one each at difficulty 8, 9
                            // and 10. For example, 60 planets at difficulty 9 give 2 + 2 = 4.
                            int numToSeedLairs = numNonObstaclesAndOffroadPlanets / 25;
                            
                            if (player.AIDifficulty >= 8)
                                numToSeedLairs++;
                            if (player.AIDifficulty >= 9)
                                numToSeedLairs++;
                            if (player.AIDifficulty >= 10)
                                numToSeedLairs++;
                            if (numToSeedLairs > 0)
                                SmallChanceToRandomlyAdd(ForegroundObjectType.DireGuardianLair, allControlledPlanets, allNonMinorControlledPlanets, mapRandom, player, numToSeedLairs, 4, 1, AIBuyShipType.ExistedSinceStart, tempPlanetList, true, false, true);
                        }
                        break;
                }
            }

            // Broken golems need ZenithRemnant, a non-defender campaign and any BrokenGolems
            // faction level. Only player 8 places them, but the key is recorded for any player
            // reaching it.
            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] && !Game.Instance.Options.Campaign.IsDefender && (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsEasy] >= 1 || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsModerate] >= 1 || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BrokenGolemsHard] >= 1))
            {
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.ArmoredGolemBroken))
                {
                    if (player.Number == 8)
                    {
                        // Distances come from the players 0 to 7 set, before the distance filter
                        // below.
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        List<ForegroundObjectType> typesToPickFrom = new List<ForegroundObjectType>();
                        typesToPickFrom.Add(ForegroundObjectType.ArmoredGolemBroken);
                        typesToPickFrom.Add(ForegroundObjectType.ArtilleryGolemBroken);
                        typesToPickFrom.Add(ForegroundObjectType.BlackWidowGolemBroken);
                        typesToPickFrom.Add(ForegroundObjectType.RegeneratorGolemBroken);
                        typesToPickFrom.Add(ForegroundObjectType.CursedGolemBroken);
                        typesToPickFrom.Add(ForegroundObjectType.HiveGolemBroken);

                        // golemCount = numEX * 3, clamped to 9 through 14. numEX 2 gives 9, numEX
                        // 4 gives 12 and numEX 6 gives 14.
                        int golemCount = numEX * 3;
                        if (golemCount < 9)
                            golemCount = 9;
                        if (golemCount > 14)
                            golemCount = 14;
                        int golemsUsed = 0;
                        // lastGolem and thisGolem persist across both loops, so the no-repeat rule
                        // also holds across the switch to the fallback passes.
                        ForegroundObjectType lastGolem = ForegroundObjectType.None;
                        ForegroundObjectType thisGolem = ForegroundObjectType.None;
                        // First pass: station planets at distance 3 or more, neither home nor
                        // core, one golem each.
                        foreach (Planet planet in allNonNeutralPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.DistanceFromOtherPlanet < 3)
                                continue; //no nearby exo ones

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet) //try not to do this to exodus planets
                                continue;

                            // typesToPickFrom is randomized again for each planet. The pick is
                            // still a random index, so the reorder only changes which draw maps to
                            // which type.
                            Configuration.Randomize(typesToPickFrom, mapRandom);
                            Configuration.Randomize(typesToPickFrom, mapRandom);
                            Configuration.Randomize(typesToPickFrom, mapRandom);

                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                            //try once to avoid consecutive overlaps
                            while (thisGolem == lastGolem)
                                thisGolem = typesToPickFrom[mapRandom.Next(0, typesToPickFrom.Count)];

                            // The redraw loop above repeats until the type differs from the
                            // previous golem, so consecutive golems never share a type. Since
                            // thisGolem equals lastGolem at the start of each planet, every planet
                            // redraws.
                            AIBuyShip(thisGolem, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            lastGolem = thisGolem;
                            golemsUsed++;
                            if (golemsUsed >= golemCount)
                                break;
                        }

                        //sometimes we have more planets than we need... let's try to follow that less bad spiral pattern from earlier
                        int placedBeforeUnlimitedPass = -1;
                        // Same pass scheme as the factory block. The first fallback pass excludes
                        // distance below 1 and home planets but allows core ones; later passes
                        // drop filters, and from the third a pass that places nothing ends the
                        // loop.
                        int count = 2;
                        while (golemsUsed < golemCount && placedBeforeUnlimitedPass != golemsUsed) //basically, it allows up to two distances; then removes all distance restrictions
                        {
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            if (count <= 0)
                                placedBeforeUnlimitedPass = golemsUsed; //if we do 3 passes without finding any new planets, we quitto - saves CPU
                            count--;
                            foreach (Planet planet in allNonNeutralPlanets)
                            {
                                if (planet.OrbitalCommandStation == null)
                                    continue; //nothing to do

                                if (count > 0)
                                {
                                    if (planet.DistanceFromOtherPlanet < count)
                                        continue; //no nearby exo ones

                                    if (planet.PlayerHomePlanet >= 0) //try not to do this to exodus planets
                                        continue;
                                }

                                Configuration.Randomize(typesToPickFrom, mapRandom);
                                Configuration.Randomize(typesToPickFrom, mapRandom);
                                Configuration.Randomize(typesToPickFrom, mapRandom);

                                if (planet.CommandPosts.Count == 0)
                                    loc = planet.OrbitalCommandStation.LocationCenter;
                                else
                                    loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                                //try once to avoid consecutive overlaps
                                while (thisGolem == lastGolem)
                                    thisGolem = typesToPickFrom[mapRandom.Next(0, typesToPickFrom.Count)];

                                AIBuyShip(thisGolem, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                                lastGolem = thisGolem;
                                golemsUsed++;
                                if (golemsUsed >= golemCount)
                                    break;
                            }
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.ArmoredGolemBroken);
                }
            }

            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant] && !Game.Instance.Options.Campaign.IsDefender && (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemEasy] >= 1 || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemModerate] >= 1 || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.BotnetGolemHard] >= 1))
            {
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.BotnetGolemBroken))
                {
                    if (player.Number == 8)
                    {
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        List<ForegroundObjectType> typesToPickFrom = new List<ForegroundObjectType>();
                        typesToPickFrom.Add(ForegroundObjectType.BotnetGolemBroken);


                        // A single botnet golem, on the first listed planet at distance 4 or 5
                        // that is neither home nor core.
                        int golemCount = 1;
                        int golemsUsed = 0;
                        ForegroundObjectType thisGolem = ForegroundObjectType.None;
                        foreach (Planet planet in allNonNeutralPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.DistanceFromOtherPlanet < 4)
                                continue; //no nearby exo ones

                            if (planet.DistanceFromOtherPlanet > 5)
                                continue; //no nearby exo ones

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet) //try not to do this to exodus planets
                                continue;

                            Configuration.Randomize(typesToPickFrom, mapRandom);
                            Configuration.Randomize(typesToPickFrom, mapRandom);
                            Configuration.Randomize(typesToPickFrom, mapRandom);

                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                            thisGolem = typesToPickFrom[mapRandom.Next(0, typesToPickFrom.Count)];

                            AIBuyShip(thisGolem, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            golemsUsed++;
                            if (golemsUsed >= golemCount)
                                break;
                        }

                        //sometimes we have more planets than we need... let's try to follow that less bad spiral pattern from earlier
                        int placedBeforeUnlimitedPass = -1;
                        // With count starting at 3, the fallback passes accept distances 2 to 3,
                        // then 1 to 2, then any distance, with home planets excluded until count
                        // reaches 0. From the fourth pass, one that places nothing ends the loop.
                        int count = 3;
                        while (golemsUsed < golemCount && placedBeforeUnlimitedPass != golemsUsed) //basically, it allows up to two distances; then removes all distance restrictions
                        {
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                            if (count <= 0)
                                placedBeforeUnlimitedPass = golemsUsed; //if we do 3 passes without finding any new planets, we quitto - saves CPU
                            count--;
                            foreach (Planet planet in allNonNeutralPlanets)
                            {
                                if (planet.OrbitalCommandStation == null)
                                    continue; //nothing to do

                                if (count > 0)
                                {
                                    if (planet.DistanceFromOtherPlanet < count)
                                        continue; //no nearby exo ones

                                    if (planet.DistanceFromOtherPlanet > count + 1)
                                        continue; //no nearby exo ones

                                    if (planet.PlayerHomePlanet >= 0) //try not to do this to exodus planets
                                        continue;
                                }

                                Configuration.Randomize(typesToPickFrom, mapRandom);
                                Configuration.Randomize(typesToPickFrom, mapRandom);
                                Configuration.Randomize(typesToPickFrom, mapRandom);

                                if (planet.CommandPosts.Count == 0)
                                    loc = planet.OrbitalCommandStation.LocationCenter;
                                else
                                    loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                                thisGolem = typesToPickFrom[mapRandom.Next(0, typesToPickFrom.Count)];

                                AIBuyShip(thisGolem, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                                golemsUsed++;
                                if (golemsUsed >= golemCount)
                                    break;
                            }
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.BotnetGolemBroken);
                }
            }

            // Core armor fabricators go to player 8 outside defender campaigns. The candidates are
            // prototypes whose LoadedNameType matches, that are neither foldouts nor marked
            // DoNotSeedIntoNewGames, whose built unit passes the ship-difficulty option, and whose
            // first buy category lists the built type.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.CoreArmorShipFabricator) && !Game.Instance.Options.Campaign.IsDefender)
            {
                if (player.Number == 8)
                {
                    List<ForegroundObjectType> typesToDo = new List<ForegroundObjectType>();
                    foreach (ForegroundObject fgo in DatabaseContent.FgPrototypes)
                    {
                        if (fgo == null || fgo.UnitData == null)
                            continue;
                        if (fgo.UnitData.Immutable.LoadedNameType != ForegroundObjectType.CoreArmorShipFabricator)
                            continue;
                        if (fgo.UnitData.Immutable.IsFoldout || fgo.UnitData.Immutable.DoNotSeedIntoNewGames)
                            continue;

                        // The built unit's immutable data is looked up by BuildLimitedToType; a
                        // missing entry drops the prototype.
                        ForegroundUnitTypeImmutable ut = DatabaseContent.ImmutableUnitTypes[(int)fgo.UnitData.Immutable.BuildLimitedToType];
                        if (ut == null)
                            continue;
                        // Bonus ship types are filtered by AvailableShips: Simple keeps only the
                        // simple list, and anything short of Complex drops the complex list.
                        // Non-bonus types skip both tests.
                        if (Configuration.ArrayContains(DatabaseContent.AllBonusShipTypes, ut.ShipType))
                        {
                            if (Game.Instance.Options.AvailableShips == ShipDifficulty.Simple && !DatabaseContent.SimpleShipTypeList.Contains(ut.ShipType))
                                continue;
                            if (Game.Instance.Options.AvailableShips != ShipDifficulty.Complex && DatabaseContent.ComplexShipTypeList.Contains(ut.ShipType))
                                continue;
                        }
                        
                        // Only the prototype's first buy category is checked, so a prototype
                        // listed under several categories is judged by its first.
                        Buy b = DatabaseContent.BuyCategories[(int)fgo.UnitData.Immutable.BuyCategories[0]];
                        if (b.SubTypes.Contains(fgo.UnitData.Immutable.BuildLimitedToType))
                            typesToDo.Add(fgo.UnitData.Immutable.Type);
                    }

                    if (typesToDo.Count > 0)
                    {
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);

                        // maxToUse = 7 + numEX, capped at 18 and at the number of candidates;
                        // numEX 2 with 12 candidates gives 9.
                        int maxToUse = 7 + numEX;
                        if (maxToUse > 18)
                            maxToUse = 18;
                        if (maxToUse > typesToDo.Count)
                            maxToUse = typesToDo.Count;

                        // Passes both planet lists, the count, a further count of 3 and the
                        // ExistedSinceStart buy type.
                        PopulateFabricatorsFromList(player, mapRandom, typesToDo, allNonMinorControlledPlanets, allNonNeutralPlanets, maxToUse, 3, AIBuyShipType.ExistedSinceStart);
                    }
                }

                SetAICapture(player, ForegroundObjectType.CoreArmorShipFabricator);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.BeamStarshipFabricator) && !Game.Instance.Options.Campaign.IsDefender)
            {
                if (player.Number == 8)
                {
                    List<ForegroundObjectType> typesToDo = new List<ForegroundObjectType>();
                    foreach (ForegroundObject fgo in DatabaseContent.FgPrototypes)
                    {
                        if (fgo == null || fgo.UnitData == null)
                            continue;
                        if (fgo.UnitData.Immutable.LoadedNameType != ForegroundObjectType.BeamStarshipFabricator)
                            continue;
                        if (fgo.UnitData.Immutable.IsFoldout || fgo.UnitData.Immutable.DoNotSeedIntoNewGames)
                            continue;

                        ForegroundUnitTypeImmutable ut = DatabaseContent.ImmutableUnitTypes[(int)fgo.UnitData.Immutable.BuildLimitedToType];
                        if (ut == null)
                            continue;
                        if (Configuration.ArrayContains(DatabaseContent.AllBonusShipTypes, ut.ShipType))
                        {
                            if (Game.Instance.Options.AvailableShips == ShipDifficulty.Simple && !DatabaseContent.SimpleShipTypeList.Contains(ut.ShipType))
                                continue;
                            if (Game.Instance.Options.AvailableShips != ShipDifficulty.Complex && DatabaseContent.ComplexShipTypeList.Contains(ut.ShipType))
                                continue;
                        }

                        Buy b = DatabaseContent.BuyCategories[(int)fgo.UnitData.Immutable.BuyCategories[0]];
                        if (b.SubTypes.Contains(fgo.UnitData.Immutable.BuildLimitedToType))
                        {
                            typesToDo.Add(fgo.UnitData.Immutable.Type);
                        }
                    }

                    if (typesToDo.Count > 0)
                    {
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);

                        // Beam starship fabricators use 2 + numEX capped at 6, and pass 5 where
                        // the core armor block passes 3.
                        int maxToUse = 2 + numEX;
                        if (maxToUse > 6)
                            maxToUse = 6;

                        PopulateFabricatorsFromList(player, mapRandom, typesToDo, allNonMinorControlledPlanets, allNonNeutralPlanets, maxToUse, 5, AIBuyShipType.ExistedSinceStart);
                    }
                }

                SetAICapture(player, ForegroundObjectType.BeamStarshipFabricator);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.DecoyDroneFabricator) && !Game.Instance.Options.Campaign.IsDefender)
            {
                if (player.Number == 8)
                {
                    List<ForegroundObjectType> typesToDo = new List<ForegroundObjectType>();
                    foreach (ForegroundObject fgo in DatabaseContent.FgPrototypes)
                    {
                        if (fgo == null || fgo.UnitData == null)
                            continue;
                        if (fgo.UnitData.Immutable.LoadedNameType != ForegroundObjectType.DecoyDroneFabricator)
                            continue;
                        if (fgo.UnitData.Immutable.IsFoldout || fgo.UnitData.Immutable.DoNotSeedIntoNewGames)
                            continue;

                        ForegroundUnitTypeImmutable ut = DatabaseContent.ImmutableUnitTypes[(int)fgo.UnitData.Immutable.BuildLimitedToType];
                        if (ut == null)
                            continue;
                        if (Configuration.ArrayContains(DatabaseContent.AllBonusShipTypes, ut.ShipType))
                        {
                            if (Game.Instance.Options.AvailableShips == ShipDifficulty.Simple && !DatabaseContent.SimpleShipTypeList.Contains(ut.ShipType))
                                continue;
                            if (Game.Instance.Options.AvailableShips != ShipDifficulty.Complex && DatabaseContent.ComplexShipTypeList.Contains(ut.ShipType))
                                continue;
                        }

                        Buy b = DatabaseContent.BuyCategories[(int)fgo.UnitData.Immutable.BuyCategories[0]];
                        if (b.SubTypes.Contains(fgo.UnitData.Immutable.BuildLimitedToType))
                            typesToDo.Add(fgo.UnitData.Immutable.Type);
                    }

                    if (typesToDo.Count > 0)
                    {
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);

                        // Decoy drone fabricators use 1 + numEX capped at 5.
                        int maxToUse = 1 + numEX;
                        if (maxToUse > 5)
                            maxToUse = 5;

                        PopulateFabricatorsFromList(player, mapRandom, typesToDo, allNonMinorControlledPlanets, allNonNeutralPlanets, maxToUse, 5, AIBuyShipType.ExistedSinceStart);
                    }
                }

                SetAICapture(player, ForegroundObjectType.DecoyDroneFabricator);
            }

            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.CoreNeedlerTurretController) && !Game.Instance.Options.Campaign.IsDefender)
            {
                if (player.Number == 8)
                {
                    List<ForegroundObjectType> typesToDo = new List<ForegroundObjectType>();
                    foreach (ForegroundObject fgo in DatabaseContent.FgPrototypes)
                    {
                        if (fgo == null || fgo.UnitData == null)
                            continue;
                        if (fgo.UnitData.Immutable.LoadedNameType != ForegroundObjectType.CoreNeedlerTurretController)
                            continue;
                        if (fgo.UnitData.Immutable.IsFoldout || fgo.UnitData.Immutable.DoNotSeedIntoNewGames)
                            continue;

                        // Needler controllers are checked against CoreTurret instead of their
                        // own category.
                        Buy b = DatabaseContent.BuyCategories[(int)BuyCategory.CoreTurret];
                        // Needler candidates skip the bonus ship filter used by the other
                        // fabricator blocks.
                        if (b.SubTypes.Contains(fgo.UnitData.Immutable.BuildLimitedToType))
                            typesToDo.Add(fgo.UnitData.Immutable.Type);
                    }

                    if (typesToDo.Count > 0)
                    {
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);
                        Configuration.Randomize(typesToDo, mapRandom);

                        //we wanto buy a couple
                        int maxToUse = 8;

                        // A fixed count of 8 is requested here, regardless of numEX.
                        PopulateFabricatorsFromList(player, mapRandom, typesToDo, allNonMinorControlledPlanets, allNonNeutralPlanets, maxToUse, 3, AIBuyShipType.ExistedSinceStart);

                        // This SetAICapture sits inside the candidate test, so the key is recorded
                        // only when player 8 found at least one candidate.
                        SetAICapture(player, ForegroundObjectType.CoreNeedlerTurretController);
                    }
                }
            }

            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.DestroyerOfWorlds] && Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NomadPlanets] >= 1)
            {
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.NomadBeaconBroken))
                {
                    if (player.Number == 8)
                    {
                        // Player 8 places one broken nomad beacon, on the first nomad team planet
                        // in list order whose name ends with " 1".
                        foreach (Planet planet in allNonNeutralPlanets)
                        {
                            if (!planet.IsNomad)
                                continue;

                            if (!planet.Name.EndsWith(" 1"))
                                continue;

                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                            AIBuyShip(ForegroundObjectType.NomadBeaconBroken, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            break;
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.NomadBeaconBroken);
                }
            }

            // Mass drivers need ZenithRemnant. The key is recorded even below difficulty 7.
            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
            {
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.OrbitalMassDriver))
                {
                    if (player.AIDifficulty >= 7)
                    {
                        foreach (Planet pla in allControlledPlanets)
                        {
                            if (pla.OrbitalCommandStation == null || pla.ControllingPlayer != player.Number)
                                continue;
                            // Only home or core planets the player controls directly take them.
                            if (pla.PlayerHomePlanet < 0 && !pla.IsCoreAIPlanet)
                                continue; //only human lines

                            if (pla.CommandPosts.Count == 0)
                                loc = pla.OrbitalCommandStation.LocationCenter;
                            else
                                loc = pla.CommandPosts[mapRandom.Next(0, pla.CommandPosts.Count)].LocationCenter;

                            // Each planet gets one OrbitalMassDriver and one
                            // CoreWarheadInterceptor, each at a separately drawn post.
                            AIBuyShip(ForegroundObjectType.OrbitalMassDriver, player.Number, pla.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                            if (pla.CommandPosts.Count == 0)
                                loc = pla.OrbitalCommandStation.LocationCenter;
                            else
                                loc = pla.CommandPosts[mapRandom.Next(0, pla.CommandPosts.Count)].LocationCenter;

                            AIBuyShip(ForegroundObjectType.CoreWarheadInterceptor, player.Number, pla.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.OrbitalMassDriver);
                }
            }

            // Core shield generators need the HasCoreShieldGenerators option, a non-defender
            // campaign and difficulty 4. Eligible planets have a station, were never home planets
            // and hold no shield generator yet.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.CoreShieldGeneratorGroupAPrime) && !Game.Instance.Options.Campaign.IsDefender && Game.Instance.Options.HasCoreShieldGenerators)
            {
                if (player.AIDifficulty >= 4)
                {
                    tempPlanetList3.Clear();
                    foreach (Planet pl in allControlledPlanets)
                    {
                        if (pl.OrbitalCommandStation == null)
                            continue;
                        if (pl.WasOriginallyHomePlanet || pl.PlayerHomePlanet >= 0)
                            continue;

                        if (pl.GetCountOfTypes(ForegroundObjectType.CoreShieldGeneratorGroupAPrime, ForegroundObjectType.CoreShieldGeneratorGroupBSecondary, ForegroundObjectType.CoreShieldGeneratorGroupCSecondary, ForegroundObjectType.CoreShieldGeneratorGroupDSecondary, ForegroundObjectType.CoreShieldGeneratorGroupESecondary) > 0)
                            continue;

                        tempPlanetList3.Add(pl);
                    }
                    Configuration.Randomize(tempPlanetList3, mapRandom);
                    Configuration.Randomize(tempPlanetList3, mapRandom);
                    Configuration.Randomize(tempPlanetList3, mapRandom);
                    // Group A goes on every eligible planet with an advanced research station.
                    // Removing at i and stepping i back keeps the index on the next planet, and a
                    // planet leaves the list once it gets any generator, so none gets two.
                    for (int i = 0; i < tempPlanetList3.Count; i++)
                    {
                        Planet plan = tempPlanetList3[i];
                        if (plan.GetCountOfType(ForegroundObjectType.AdvancedResearchStation) > 0)
                        {
                            if (plan.CommandPosts.Count == 0)
                                loc = plan.OrbitalCommandStation.LocationCenter;
                            else
                                loc = plan.CommandPosts[mapRandom.Next(0, plan.CommandPosts.Count)].LocationCenter;

                            AIBuyShip(ForegroundObjectType.CoreShieldGeneratorGroupAPrime, player.Number, plan.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            tempPlanetList3.RemoveAt(i);
                            i--;
                        }
                    }
                    // Group B goes on remaining planets with an advanced factory or constructor,
                    // so these depend on the earlier blocks having placed them.
                    for (int i = 0; i < tempPlanetList3.Count; i++)
                    {
                        Planet plan = tempPlanetList3[i];
                        if (plan.GetCountOfTypes(ForegroundObjectType.AdvancedFactory, ForegroundObjectType.AdvancedStarshipConstructor) > 0)
                        {
                            if (plan.CommandPosts.Count == 0)
                                loc = plan.OrbitalCommandStation.LocationCenter;
                            else
                                loc = plan.CommandPosts[mapRandom.Next(0, plan.CommandPosts.Count)].LocationCenter;

                            AIBuyShip(ForegroundObjectType.CoreShieldGeneratorGroupBSecondary, player.Number, plan.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            tempPlanetList3.RemoveAt(i);
                            i--;
                        }
                    }
                    // Group C goes on remaining planets holding fabricator or core turret
                    // controller ship types.
                    for (int i = 0; i < tempPlanetList3.Count; i++)
                    {
                        Planet plan = tempPlanetList3[i];
                        if (plan.GetCountOfShipTypes(ShipType.FabricatorCore, ShipType.FabricatorExperimentalStarship, ShipType.FabricatorExperimental, ShipType.CoreTurretController) > 0)
                        {
                            if (plan.CommandPosts.Count == 0)
                                loc = plan.OrbitalCommandStation.LocationCenter;
                            else
                                loc = plan.CommandPosts[mapRandom.Next(0, plan.CommandPosts.Count)].LocationCenter;

                            AIBuyShip(ForegroundObjectType.CoreShieldGeneratorGroupCSecondary, player.Number, plan.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            tempPlanetList3.RemoveAt(i);
                            i--;
                        }
                    }

                    // Groups D and E each take a quota of ceil(controlled / 8) from what is left;
                    // 20 controlled planets give 3 each. The list is randomized again between the
                    // two groups.
                    int planetCount = Mathf.CeilToInt((float)allControlledPlanets.Count / 8f);
                    for (int i = 0; i < tempPlanetList3.Count; i++)
                    {
                        Planet plan = tempPlanetList3[i];
                        if (plan.CommandPosts.Count == 0)
                            loc = plan.OrbitalCommandStation.LocationCenter;
                        else
                            loc = plan.CommandPosts[mapRandom.Next(0, plan.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.CoreShieldGeneratorGroupDSecondary, player.Number, plan.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        tempPlanetList3.RemoveAt(i);
                        i--;
                        planetCount--;
                        if (planetCount <= 0)
                            break;
                    }

                    Configuration.Randomize(tempPlanetList3, mapRandom);
                    Configuration.Randomize(tempPlanetList3, mapRandom);
                    Configuration.Randomize(tempPlanetList3, mapRandom);
                    planetCount = Mathf.CeilToInt((float)allControlledPlanets.Count / 8f);
                    for (int i = 0; i < tempPlanetList3.Count; i++)
                    {
                        Planet plan = tempPlanetList3[i];
                        if (plan.CommandPosts.Count == 0)
                            loc = plan.OrbitalCommandStation.LocationCenter;
                        else
                            loc = plan.CommandPosts[mapRandom.Next(0, plan.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.CoreShieldGeneratorGroupESecondary, player.Number, plan.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        tempPlanetList3.RemoveAt(i);
                        i--;
                        planetCount--;
                        if (planetCount <= 0)
                            break;
                    }
                }

                SetAICapture(player, ForegroundObjectType.CoreShieldGeneratorGroupAPrime);
            }

            if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.CaptiveHumanSettlement) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.CaptiveHumanSettlement))
            {
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                // flatVisitors = controlled count * FInt.FromParts(0, 500) * difficulty / 10. The
                // count is tested after each placement, so a quota of 0 still places one
                // settlement.
                int flatVisitors = (allControlledPlanets.Count * FInt.FromParts(0, 500) * (player.AIDifficulty / (FInt)10)).IntValue;
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    // Settlements skip planets at distance below 2 from the players 0 to 7 set
                    // recomputed above.
                    if (planet.DistanceFromOtherPlanet < 2)
                        continue; //don't do this to close stuff

                    if (planet.CommandPosts.Count == 0)
                        loc = planet.OrbitalCommandStation.LocationCenter;
                    else
                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                    AIBuyShip(ForegroundObjectType.CaptiveHumanSettlement, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                    flatVisitors--;
                    if (flatVisitors <= 0)
                        break;
                }

                SetAICapture(player, ForegroundObjectType.CaptiveHumanSettlement);
            }

            if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.CounterSpy) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.CounterSpy))
            {
                // Counter spies go on every station planet with no cap, at a random post or the
                // station.
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.CommandPosts.Count == 0)
                        loc = planet.OrbitalCommandStation.LocationCenter;
                    else
                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                    AIBuyShip(ForegroundObjectType.CounterSpy, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                }

                SetAICapture(player, ForegroundObjectType.CounterSpy);
            }

            // Keyed on SuperFortress while placing AISuperFortress at the station of far planets,
            // up to controlled count * FInt.FromParts(0, 200) * difficulty / 10.
            if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.SuperFortress) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.SuperFortress))
            {
                MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                Configuration.Randomize(allControlledPlanets, mapRandom);
                int flatFortresses = (allControlledPlanets.Count * FInt.FromParts(0, 200) * (player.AIDifficulty / (FInt)10)).IntValue;
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.DistanceFromOtherPlanet < 2)
                        continue; //don't do this to close stuff

                    loc = planet.OrbitalCommandStation.LocationCenter;

                    AIBuyShip(ForegroundObjectType.AISuperFortress, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                    flatFortresses--;
                    if (flatFortresses <= 0)
                        break;
                }

                SetAICapture(player, ForegroundObjectType.SuperFortress);
            }

            // Planetary cloakers, like the counter spies, go on every station planet.
            if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.PlanetaryCloaker) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.PlanetaryCloaker))
            {
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.CommandPosts.Count == 0)
                        loc = planet.OrbitalCommandStation.LocationCenter;
                    else
                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                    AIBuyShip(ForegroundObjectType.PlanetaryCloaker, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                }

                SetAICapture(player, ForegroundObjectType.PlanetaryCloaker);
            }

            if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.AttritionEmitter) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AttritionEmitter))
            {
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.CommandPosts.Count == 0)
                        loc = planet.OrbitalCommandStation.LocationCenter;
                    else
                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                    AIBuyShip(ForegroundObjectType.AttritionEmitter, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                }

                SetAICapture(player, ForegroundObjectType.AttritionEmitter);
            }


            // Every home planet of this player gets an AI wormhole at its station.
            if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.WormholeAI))
            {
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null || planet.PlayerHomePlanet != player.Number)
                        continue; //nothing to do

                    loc = planet.OrbitalCommandStation.LocationCenter;
                    AIBuyShip(ForegroundObjectType.WormholeAI, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                }
                // Backdoor hacker types also place one on each home planet held by players 0 to 7,
                // at a random point between radii 14000 and 15000 from its station.
                if (player.AITypeData.GetsBackdoorHackerLogic)
                {
                    foreach (Planet planet in allNonMinorControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null || planet.PlayerHomePlanet < 0)
                            continue; //nothing to do

                        loc = planet.OrbitalCommandStation.LocationCenter;

                        loc = Mat.GetRandomPointFromCircleCenter(mapRandom, loc, 14000, 15000, false);

                        AIBuyShip(ForegroundObjectType.WormholeAI, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }
                }

                SetAICapture(player, ForegroundObjectType.WormholeAI);
            }

            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ZenithRemnant])
            {
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.RaidEngine) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.RaidEngine))
                {
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    // numToBeat = controlled count * FInt.FromParts(0, 950) * difficulty / 10.
                    // Raid engines go at the station of planets at distance 2 or more until it is
                    // spent.
                    int numToBeat = (allControlledPlanets.Count * FInt.FromParts(0, 950) * (player.AIDifficulty / (FInt)10)).IntValue;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //no immediately nearby

                        loc = planet.OrbitalCommandStation.LocationCenter;

                        AIBuyShip(ForegroundObjectType.RaidEngine, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        numToBeat--;
                        if (numToBeat <= 0)
                            break;
                    }

                    SetAICapture(player, ForegroundObjectType.RaidEngine);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.AlarmPost) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AlarmPost))
                {
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //no immediately nearby

                        loc = planet.OrbitalCommandStation.LocationCenter;

                        // A roll of 90 or less gives a normal alarm post, 91 chances in 100;
                        // otherwise the special forces version.
                        if (mapRandom.Next(0, 100) <= 90)
                            AIBuyShip(ForegroundObjectType.AlarmPost, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        else
                            AIBuyShip(ForegroundObjectType.AlarmPostSpecialForces, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    SetAICapture(player, ForegroundObjectType.AlarmPost);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.ArmoredGolem) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.ArmoredGolem))
                {
                    List<ForegroundObjectType> typesToPickFrom = new List<ForegroundObjectType>();
                    typesToPickFrom.Add(ForegroundObjectType.ArmoredGolemAI);
                    typesToPickFrom.Add(ForegroundObjectType.ArtilleryGolemAI);
                    typesToPickFrom.Add(ForegroundObjectType.BlackWidowGolemAI);
                    typesToPickFrom.Add(ForegroundObjectType.RegeneratorGolemAI);
                    typesToPickFrom.Add(ForegroundObjectType.BotnetGolemAI);

                    // flatGuardsPerPlanet = 10 * difficulty is a percentage. Non-home, non-core
                    // planets roll Next(0, 100) and are skipped above it, so difficulty 6 keeps
                    // rolls 0 to 60.
                    int flatGuardsPerPlanet = (10 * player.AIDifficulty).IntValue;

                    int idx = 0;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 3)
                            continue; //no immediately nearby

                        if (!(planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet))
                        {
                            if (mapRandom.Next(0, 100) > flatGuardsPerPlanet)
                                continue;
                        }

                        // On a roll under 50, or with no posts, the golem goes at the station. The
                        // roll is drawn only when posts exist.
                        if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 50)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        // idx cycles through the five golem types in fixed order, so placements
                        // rotate evenly among them.
                        AIBuyShip(typesToPickFrom[idx], player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        idx++;
                        if (idx >= typesToPickFrom.Count)
                            idx = 0;
                    }
                    SetAICapture(player, ForegroundObjectType.ArmoredGolem);
                }
                
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.RadarJammerII) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.RadarJammerII))
                {
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.RadarJammerII, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    SetAICapture(player, ForegroundObjectType.RadarJammerII);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.CoreWarheadInterceptor) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.CoreWarheadInterceptor))
                {
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        // Each planet gets an OrbitalMassDriver, a second one at difficulty 8, and
                        // then a CoreWarheadInterceptor. Each point is picked separately: the
                        // station on rolls under 30 or with no posts.
                        AIBuyShip(ForegroundObjectType.OrbitalMassDriver, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        if (player.AIDifficulty >= 8)
                        {
                            if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                            AIBuyShip(ForegroundObjectType.OrbitalMassDriver, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        }

                        if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.CoreWarheadInterceptor, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    

                    SetAICapture(player, ForegroundObjectType.CoreWarheadInterceptor);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.BlackHoleMachine) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.BlackHoleMachine))
                {
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.BlackHoleMachine, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    SetAICapture(player, ForegroundObjectType.BlackHoleMachine);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.PlanetaryShieldBooster) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.PlanetaryShieldBooster))
                {
                    List<ForegroundObjectType> typesToMix = new List<ForegroundObjectType>();
                    typesToMix.Add(ForegroundObjectType.PlanetaryShieldBooster);
                    typesToMix.Add(ForegroundObjectType.NewPlanetaryArmorInhibitor);
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        // Each planet gets either a shield booster or an armor inhibitor, chosen
                        // evenly by mapRandom.
                        AIBuyShip(typesToMix[mapRandom.Next(0, typesToMix.Count)], player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    SetAICapture(player, ForegroundObjectType.PlanetaryShieldBooster);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.GravityDrillStation) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.GravityDrillStation))
                {
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    // Gravity drills are capped at controlled count * FInt.FromParts(0, 500) *
                    // difficulty / 10 and tested after each placement.
                    int flatGravities = (allControlledPlanets.Count * FInt.FromParts(0, 500) * (player.AIDifficulty / (FInt)10)).IntValue;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //don't do this to close stuff

                        // Only planets with PlayerHomePlanet below 0 take a gravity drill.
                        if (!(planet.PlayerHomePlanet < 0))
                            continue; //hum planets only

                        if (planet.CommandPosts.Count == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.GravityDrillStation, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        flatGravities--;
                        if (flatGravities <= 0)
                            break;
                    }

                    SetAICapture(player, ForegroundObjectType.GravityDrillStation);
                }

                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.DevourerGolem))
                {
                    // One DevourerGolem for player 8, with the ZenithDevourer faction on and 30 or
                    // more usable planets. It is owned by player 0 and goes on the first station
                    // planet at distance 2 or more.
                    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDevourer] >= 1 && player.Number == 8 && numNonObstaclesAndOffroadPlanets >= 30)
                    {
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        foreach (Planet planet in allControlledPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.DistanceFromOtherPlanet < 2)
                                continue; //no nearby exo ones


                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                            AIBuyShip(ForegroundObjectType.DevourerGolem, 0, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);
                            break;
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.DevourerGolem);
                }

                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.ZenithTradeShip))
                {
                    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithTraders] >= 1 && player.Number == 8 && numNonObstaclesAndOffroadPlanets >= 30)
                    {
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        foreach (Planet planet in allControlledPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                                loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                            // The trade ship goes on the first station planet in randomized order
                            // and is owned by player 8.
                            AIBuyShip(ForegroundObjectType.ZenithTradeShip, 8, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);
                            break;
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.ZenithTradeShip);
                }

                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.DysonSphereGolem))
                {
                    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ZenithDysonSphere] >= 1 && player.Number == 8 && numNonObstaclesAndOffroadPlanets >= 30)
                    {
                        // These distances come from allWormholeRelevantPlanets, so home and core
                        // team planets count as sources alongside players 0 to 7.
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allWormholeRelevantPlanets.ToArray());
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);

                        foreach (Planet planet in allNonNeutralPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.DistanceFromOtherPlanet < 3)
                                continue; //no nearby exo ones

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                                continue;

                            int dist = 80000;
                            // The angle comes from Configuration.NonSimRandom, not mapRandom, so
                            // it does not shift later mapRandom draws. loc is the point 80000 from
                            // the origin at that angle.
                            FInt rel = Mat.DegreesToRadiansF((FInt)Configuration.NonSimRandom.Next(0, 360));
                            loc = ZenmevelPoint.Create(0, 0);
                            loc.Y += (dist * Mat.Sin(rel)).IntValue;
                            loc.X += (dist * Mat.Cos(rel)).IntValue;

                            AIBuyShip(ForegroundObjectType.DysonSphereGolem, 0, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);
                            break;
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.DysonSphereGolem);
                }

            }

            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.ChildrenOfNeinzul])
            {
                if (Game.Instance.Options.GetPlayerPlotIntensity(player.Number, AIPlot.EXP2_Subroutines) >= 1 && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.SubroutineAvatarSpawner))
                {
                    // flatPer = difficulty * TotalPlayerRoleCausedDifficultyModifier /
                    // FInt.FromParts(2, 750). flatUsage multiplies it by the controlled planet
                    // count and sets every drone and module quota below.
                    FInt flatPer = (player.AIDifficulty * (Game.Instance.Options.TotalPlayerRoleCausedDifficultyModifier) / FInt.FromParts(2, 750));

                    FInt flatUsage = flatPer * allControlledPlanets.Count;

                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    int count = 0;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.AIOriginalTechLevel < 4)
                            continue;

                        count++;
                    }
                    // Avatar spawner count: the role modifier times the number of station planets
                    // at tech 4 or more, times the plot intensity multiplier, floored at 1.
                    FInt scalar = (Game.Instance.Options.TotalPlayerRoleCausedDifficultyModifier) * (FInt)count;
                    scalar = scalar * (AIPlotData.Dictionary[(int)AIPlot.EXP2_Subroutines].GetAIPlotIntensityMultiplier(player.Number));
                    int num = scalar.IntValue;
                    if (num < 1)
                        num = 1;

                    // Repeats passes until the quota is met, or until a pass places nothing.
                    while (num > 0)
                    {
                        // Records the count before each pass, so the test after the pass can tell
                        // whether it placed anything.
                        int numBeforePass = num;
                        foreach (Planet planet in allControlledPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do
                            if (planet.AIOriginalTechLevel < 4)
                                continue;
                            if (planet.CommandPosts.Count == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else
                            {
                                // Index Count picks the station. With 3 posts, the station is
                                // chosen on 1 draw in 4 and each post on 1 in 4.
                                int idx = mapRandom.Next(0, planet.CommandPosts.Count + 1);
                                if (idx == planet.CommandPosts.Count)
                                    loc = planet.OrbitalCommandStation.LocationCenter;
                                else
                                    loc = planet.CommandPosts[idx].LocationCenter;
                            }

                            AIBuyShip(ForegroundObjectType.SubroutineAvatarSpawner, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                            num--;
                            if (num <= 0)
                                break;
                        }
                        // A pass that places nothing, when there are no tech 4 or higher station
                        // planets, ends the loop. Otherwise planets are revisited and can take
                        // several spawners.
                        if (num == numBeforePass)
                            break;
                    }

                    // Recorded inside the plot intensity branch, so with intensity 0 the key stays
                    // unrecorded here.
                    SetAICapture(player, ForegroundObjectType.SubroutineAvatarSpawner);

                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);

                    // Four drone quotas from flatUsage with falling factors, each floored at
                    // breakPoint: 4 at difficulty 9 or more, 3 at 8, and 2 below.
                    int numDrones = (FInt.FromParts(0, 90) * (flatUsage)).IntValue;
                    int numDronesB = (FInt.FromParts(0, 80) * (flatUsage)).IntValue;
                    int numDronesII = (FInt.FromParts(0, 70) * (flatUsage)).IntValue;
                    int numDronesIV = (FInt.FromParts(0, 60) * (flatUsage)).IntValue;

                    int breakPoint = player.AIDifficulty >= 9 ? 4 : player.AIDifficulty >= 8 ? 3 : 2;

                    if (numDrones < breakPoint)
                        numDrones = breakPoint;
                    if (numDronesB < breakPoint)
                        numDronesB = breakPoint;
                    if (numDronesII < breakPoint)
                        numDronesII = breakPoint;
                    if (numDronesIV < breakPoint)
                        numDronesIV = breakPoint;

                    // USE_TESTING_VALUES_FOR_HYBRIDS replaces every quota with the controlled
                    // planet count.
                    if (SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS)
                    {
                        numDrones = allControlledPlanets.Count;
                        numDronesB = allControlledPlanets.Count;
                        numDronesII = allControlledPlanets.Count;
                        numDronesIV = allControlledPlanets.Count;
                    }

                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        // Tech 1 planets get no drone spawners.
                        if (planet.AIOriginalTechLevel < 2)
                            continue;

                        ZenmevelPoint loc2;
                        // loc and loc2 are drawn separately, so a planet's two spawners may share
                        // a post or use different ones.
                        if (planet.CommandPosts.Count == 0)
                        {
                            loc = planet.OrbitalCommandStation.LocationCenter;
                            loc2 = loc;
                        }
                        else
                        {
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                            loc2 = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                        }

                        ForegroundObjectType subToSeedOne = ForegroundObjectType.None;
                        ForegroundObjectType subToSeedTwo = ForegroundObjectType.None;

                        // Originally-home or core planets get Mk IV and Mk III, tech 2 gets Mk I,
                        // tech 3 gets Mk II and Mk I, and tech 4 or more gets Mk III and Mk II,
                        // each only while its quota lasts. numDronesII feeds Mk III and numDronesB
                        // feeds Mk II.
                        if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                        {
                            if (numDronesIV > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIVDroneSpawner;
                                numDronesIV--;
                            }
                            if (numDronesII > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIIIDroneSpawner;
                                numDronesII--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel == 2)
                        {
                            if (numDrones > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIDroneSpawner;
                                numDrones--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel == 3)
                        {
                            if (numDronesB > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIIDroneSpawner;
                                numDronesB--;
                            }
                            if (numDrones > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIDroneSpawner;
                                numDrones--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel >= 4)
                        {
                            if (numDronesII > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIIIDroneSpawner;
                                numDronesII--;
                            }
                            if (numDronesB > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIIDroneSpawner;
                                numDronesB--;
                            }
                        }

                        if (subToSeedOne != ForegroundObjectType.None)
                            AIBuyShip(subToSeedOne, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        if (subToSeedTwo != ForegroundObjectType.None)
                            AIBuyShip(subToSeedTwo, player.Number, planet.PlanetNumber, loc2, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);

                    // Equipment module quotas use the same factors and floors as the drones, after
                    // a fresh randomizing of the planet order.
                    int numModules = (FInt.FromParts(0, 90) * (flatUsage)).IntValue;
                    int numModulesB = (FInt.FromParts(0, 80) * (flatUsage)).IntValue;
                    int numModulesII = (FInt.FromParts(0, 70) * (flatUsage)).IntValue;
                    int numModulesIV = (FInt.FromParts(0, 60) * (flatUsage)).IntValue;

                    breakPoint = player.AIDifficulty >= 9 ? 4 : player.AIDifficulty >= 8 ? 3 : 2;

                    if (numModules < breakPoint)
                        numModules = breakPoint;
                    if (numModulesB < breakPoint)
                        numModulesB = breakPoint;
                    if (numModulesII < breakPoint)
                        numModulesII = breakPoint;
                    if (numModulesIV < breakPoint)
                        numModulesIV = breakPoint;

                    if (SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS)
                    {
                        numModules = allControlledPlanets.Count;
                        numModulesB = allControlledPlanets.Count;
                        numModulesII = allControlledPlanets.Count;
                        numModulesIV = allControlledPlanets.Count;
                    }

                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.AIOriginalTechLevel < 2)
                            continue;

                        ZenmevelPoint loc2;
                        if (planet.CommandPosts.Count == 0)
                        {
                            loc = planet.OrbitalCommandStation.LocationCenter;
                            loc2 = loc;
                        }
                        else
                        {
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                            loc2 = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                        }

                        ForegroundObjectType subToSeedOne = ForegroundObjectType.None;
                        ForegroundObjectType subToSeedTwo = ForegroundObjectType.None;

                        // Same tier mapping as the drones: numModulesIV feeds Mk IV, numModulesII
                        // Mk III, numModulesB Mk II and numModules Mk I.
                        if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                        {
                            if (numModulesIV > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIVEquipmentModuleFactory;
                                numModulesIV--;
                            }
                            if (numModulesII > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory;
                                numModulesII--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel == 2)
                        {
                            if (numModules > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIEquipmentModuleFactory;
                                numModules--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel == 3)
                        {
                            if (numModulesB > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory;
                                numModulesB--;
                            }
                            if (numModules > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIEquipmentModuleFactory;
                                numModules--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel >= 4)
                        {
                            if (numModulesII > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIIIEquipmentModuleFactory;
                                numModulesII--;
                            }
                            if (numModulesB > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIIEquipmentModuleFactory;
                                numModulesB--;
                            }
                        }

                        if (subToSeedOne != ForegroundObjectType.None)
                            AIBuyShip(subToSeedOne, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        if (subToSeedTwo != ForegroundObjectType.None)
                            AIBuyShip(subToSeedTwo, player.Number, planet.PlanetNumber, loc2, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);

                    // Construction module quotas use half the factors, with floors of 3, 2 and 1
                    // by difficulty.
                    numModules = (FInt.FromParts(0, 45) * (flatUsage)).IntValue;
                    numModulesB = (FInt.FromParts(0, 40) * (flatUsage)).IntValue;
                    numModulesII = (FInt.FromParts(0, 35) * (flatUsage)).IntValue;
                    numModulesIV = (FInt.FromParts(0, 30) * (flatUsage)).IntValue;

                    breakPoint = player.AIDifficulty >= 9 ? 3 : player.AIDifficulty >= 8 ? 2 : 1;

                    if (numModules < breakPoint)
                        numModules = breakPoint;
                    if (numModulesB < breakPoint)
                        numModulesB = breakPoint;
                    if (numModulesII < breakPoint)
                        numModulesII = breakPoint;
                    if (numModulesIV < breakPoint)
                        numModulesIV = breakPoint;

                    if (SpecialAISubroutineLogic.USE_TESTING_VALUES_FOR_HYBRIDS)
                    {
                        numModules = allControlledPlanets.Count;
                        numModulesB = allControlledPlanets.Count;
                        numModulesII = allControlledPlanets.Count;
                        numModulesIV = allControlledPlanets.Count;
                    }

                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.AIOriginalTechLevel < 2)
                            continue;

                        ZenmevelPoint loc2;
                        if (planet.CommandPosts.Count == 0)
                        {
                            loc = planet.OrbitalCommandStation.LocationCenter;
                            loc2 = loc;
                        }
                        else
                        {
                            loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                            loc2 = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;
                        }

                        ForegroundObjectType subToSeedOne = ForegroundObjectType.None;
                        ForegroundObjectType subToSeedTwo = ForegroundObjectType.None;
                        
                        if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                        {
                            if (numModulesIV > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIVConstructionModuleFactory;
                                numModulesIV--;
                            }
                            if (numModulesII > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory;
                                numModulesII--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel == 2)
                        {
                            if (numModules > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIConstructionModuleFactory;
                                numModules--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel == 3)
                        {
                            if (numModulesB > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIIConstructionModuleFactory;
                                numModulesB--;
                            }
                            if (numModules > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIConstructionModuleFactory;
                                numModules--;
                            }
                        }
                        else if (planet.AIOriginalTechLevel >= 4)
                        {
                            if (numModulesII > 0)
                            {
                                subToSeedOne = ForegroundObjectType.SubroutineMkIIIConstructionModuleFactory;
                                numModulesII--;
                            }
                            if (numModulesB > 0)
                            {
                                subToSeedTwo = ForegroundObjectType.SubroutineMkIIConstructionModuleFactory;
                                numModulesB--;
                            }
                        }

                        if (subToSeedOne != ForegroundObjectType.None)
                            AIBuyShip(subToSeedOne, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        if (subToSeedTwo != ForegroundObjectType.None)
                            AIBuyShip(subToSeedTwo, player.Number, planet.PlanetNumber, loc2, -1, AIBuyShipType.ExistedSinceStart);
                    }
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.NeinzulNest) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.NeinzulNest))
                {
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    // Nest count is controlled count * FInt.FromParts(0, 500) * difficulty / 10,
                    // tested after each placement.
                    int flatPosts = (allControlledPlanets.Count * FInt.FromParts(0, 500) * (player.AIDifficulty / (FInt)10)).IntValue;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 3)
                            continue; //don't do this to close stuff

                        // where is drawn over the station, each post and each wormhole. With 2
                        // posts and 3 wormholes, Next(0, 6) gives 0 for the station, 1 or 2 for a
                        // post, and 3 to 5 for a wormhole.
                        int where = mapRandom.Next(0, 1 + planet.CommandPosts.Count + planet.FgWormholes.Count);
                        if (where == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else if (where <= planet.CommandPosts.Count)
                            loc = planet.CommandPosts[where - 1].LocationCenter;
                        else if (where <= planet.CommandPosts.Count + planet.FgWormholes.Count)
                            loc = planet.FgWormholes[where - 1 - planet.CommandPosts.Count].LocationCenter;
                        else
                            loc = ZenmevelPoint.Create(4000, 4000);

                        int lvl;
                        if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                            lvl = 5;
                        else
                        {
                            lvl = planet.AIOriginalTechLevel;
                            if (lvl > 4)
                                lvl = 4;
                        }

                        ForegroundObjectType typeToSeed;
                        switch (lvl)
                        {
                            case 1: typeToSeed = ForegroundObjectType.NeinzulNest;break;
                            case 2: typeToSeed = ForegroundObjectType.NeinzulNestII; break;
                            case 3: typeToSeed = ForegroundObjectType.NeinzulNestIII; break;
                            case 4: typeToSeed = ForegroundObjectType.NeinzulNestIV; break;
                            case 5: typeToSeed = ForegroundObjectType.NeinzulNestV; break;
                            default: typeToSeed = ForegroundObjectType.NeinzulNest; break;
                        }

                        AIBuyShip(typeToSeed, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        flatPosts--;
                        if (flatPosts <= 0)
                            break;
                    }

                    SetAICapture(player, ForegroundObjectType.NeinzulNest);
                }
                
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.NeinzulCluster) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.NeinzulCluster))
                {
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    // flatPosts equals the controlled count, so every planet at distance 2 or more
                    // takes one cluster.
                    int flatPosts = allControlledPlanets.Count;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //don't do this to close stuff


                        // A draw from Next(0, 21): 0 puts a privacy cluster at a random wormhole
                        // (1 in 21), 1 to 10 gives a viral cluster, and 11 to 20 an edge cluster,
                        // the last two at a random station, post or wormhole.
                        int modulo = mapRandom.Next(0, 21);

                        if (modulo == 0)
                        {

                            int where = mapRandom.Next(0, planet.FgWormholes.Count);
                            loc = planet.FgWormholes[where].LocationCenter;

                            ForegroundObjectType typeToSeed = ForegroundObjectType.NeinzulPrivacyCluster;

                            AIBuyShip(typeToSeed, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        }
                        else
                        {
                            int where = mapRandom.Next(0, 1 + planet.CommandPosts.Count + planet.FgWormholes.Count);
                            if (where == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else if (where <= planet.CommandPosts.Count)
                                loc = planet.CommandPosts[where - 1].LocationCenter;
                            else if (where <= planet.CommandPosts.Count + planet.FgWormholes.Count)
                                loc = planet.FgWormholes[where - 1 - planet.CommandPosts.Count].LocationCenter;
                            else
                                loc = ZenmevelPoint.Create(4000, 4000);

                            int lvl;
                            if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                                lvl = 5;
                            else
                            {
                                lvl = planet.AIOriginalTechLevel;
                                if (lvl > 4)
                                    lvl = 4;
                            }

                            ForegroundObjectType typeToSeed;
                            switch (lvl)
                            {
                                case 1: typeToSeed = (modulo <= 10) ? ForegroundObjectType.NeinzulViralCluster : ForegroundObjectType.Neinzul4WEdgeCluster; break;
                                case 2: typeToSeed = (modulo <= 10) ? ForegroundObjectType.NeinzulViralClusterII : ForegroundObjectType.Neinzul4WEdgeClusterII; break;
                                case 3: typeToSeed = (modulo <= 10) ? ForegroundObjectType.NeinzulViralClusterIII : ForegroundObjectType.Neinzul4WEdgeClusterIII; break;
                                case 4: typeToSeed = (modulo <= 10) ? ForegroundObjectType.NeinzulViralClusterIV : ForegroundObjectType.Neinzul4WEdgeClusterIV; break;
                                case 5: typeToSeed = (modulo <= 10) ? ForegroundObjectType.NeinzulViralClusterV : ForegroundObjectType.Neinzul4WEdgeClusterV; break;
                                default: typeToSeed = (modulo <= 10) ? ForegroundObjectType.NeinzulViralCluster : ForegroundObjectType.Neinzul4WEdgeCluster; break;
                            }

                            AIBuyShip(typeToSeed, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                        }
                        flatPosts--;
                        if (flatPosts <= 0)
                            break;
                    }

                    SetAICapture(player, ForegroundObjectType.NeinzulCluster);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.NeinzulViralCluster) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.NeinzulViralCluster))
                {
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    // Viral clusters go on every station planet at distance 2 or more, with no cap
                    // across planets.
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //don't do this to close stuff


                        int lvl;
                        if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                            lvl = 5;
                        else
                        {
                            lvl = planet.AIOriginalTechLevel;
                            if (lvl > 4)
                                lvl = 4;
                        }

                        ForegroundObjectType typeToSeed;
                        switch (lvl)
                        {
                            case 1: typeToSeed = ForegroundObjectType.NeinzulViralCluster;break;
                            case 2: typeToSeed = ForegroundObjectType.NeinzulViralClusterII; break;
                            case 3: typeToSeed = ForegroundObjectType.NeinzulViralClusterIII; break;
                            case 4: typeToSeed = ForegroundObjectType.NeinzulViralClusterIV; break;
                            case 5: typeToSeed = ForegroundObjectType.NeinzulViralClusterV; break;
                            default: typeToSeed = ForegroundObjectType.NeinzulViralCluster; break;
                        }

                        // count = (FInt.FromParts(0, 500) + FInt.FromParts(0, 500) * difficulty /
                        // 10) * wormholes, floored at 1. The loop bound also limits it to the
                        // wormhole count, and clusters fill the first wormholes in list order.
                        int count = ((FInt.FromParts(0, 500) + FInt.FromParts(0, 500) * player.AIDifficulty / 10) * planet.FgWormholes.Count).IntValue;
                        if (count < 1)
                            count = 1;

                        for (int i = 0; i < count && i < (planet.FgWormholes.Count); i++)
                        {
                            AIBuyShip(typeToSeed, player.Number, planet.PlanetNumber, planet.FgWormholes[i].LocationCenter, -1, AIBuyShipType.ExistedSinceStart);
                        }


                    }

                    SetAICapture(player, ForegroundObjectType.NeinzulViralCluster);
                }
                // Regeneration chambers have no extra gate beyond the key. A planet is skipped
                // when it or a linked planet already shows one in TeamUnits[1].
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.NeinzulRegenerationChamber))
                {
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //don't do this to close stuff

                        if (planet.TeamUnits[1].GetNumberOfAlliedShipsOfType(ForegroundObjectType.NeinzulRegenerationChamber) > 0)
                            continue; //do not do so if there is already one on this planet

                        bool foundOne = false;
                        foreach (Planet lin in planet.LinkedPlanets)
                        {
                            if (lin.TeamUnits[1].GetNumberOfAlliedShipsOfType(ForegroundObjectType.NeinzulRegenerationChamber) > 0)
                            {
                                foundOne = true;
                                break;
                            }
                        }
                        if (foundOne)
                            continue; //do not do this if a planet it is near to already has one!

                        int where = mapRandom.Next(0, 1 + planet.CommandPosts.Count + planet.FgWormholes.Count);
                        if (where == 0)
                            loc = planet.OrbitalCommandStation.LocationCenter;
                        else if (where <= planet.CommandPosts.Count)
                            loc = planet.CommandPosts[where - 1].LocationCenter;
                        else if (where <= planet.CommandPosts.Count + planet.FgWormholes.Count)
                            loc = planet.FgWormholes[where - 1 - planet.CommandPosts.Count].LocationCenter;
                        else
                            loc = ZenmevelPoint.Create(4000, 4000);

                        AIBuyShip(ForegroundObjectType.NeinzulRegenerationChamber, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    SetAICapture(player, ForegroundObjectType.NeinzulRegenerationChamber);
                }
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.NeinzulMinorFactionSilo))
                {

                    // Silos need the NeinzulRocketryCorps faction, player 8 and at least 20 usable
                    // planets. They are owned by player 8 whoever is seeding.
                    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRocketryCorps] >= 1 && player.Number == 8 && numNonObstaclesAndOffroadPlanets >= 20)
                    {
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);

                        // The faction level picks a FInt.FromParts share, from 40 at level 1 up to
                        // 600 at level 10. Other levels keep the default of 160.
                        FInt flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 160);
                        switch (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.NeinzulRocketryCorps])
                        {
                            case 1: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 40); break;
                            case 2: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 80); break;
                            case 3: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 120); break;
                            case 4: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 160); break;
                            case 5: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 200); break;
                            case 6: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 280); break;
                            case 7: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 360); break;
                            case 8: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 440); break;
                            case 9: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 520); break;
                            case 10: flatPercentSfsCommandPostsToSeed = FInt.FromParts(0, 600); break;
                        }

                        // basesToSeed is the team planet count times that share, floored at 1.
                        int basesToSeed = (allNonNeutralPlanets.Count * flatPercentSfsCommandPostsToSeed).IntValue;
                        if (basesToSeed < 1)
                            basesToSeed = 1;
                        foreach(Planet planet in allNonNeutralPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            // Silos go only on team planets at distance 4 or more that are neither
                            // home nor core.
                            if (planet.DistanceFromOtherPlanet < 4)
                                continue; //no walking up to a planet that's just an exo one!

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                                continue;

                            int where = mapRandom.Next(0, 1 + planet.CommandPosts.Count + planet.FgWormholes.Count);
                            if (where == 0)
                                loc = planet.OrbitalCommandStation.LocationCenter;
                            else if (where <= planet.CommandPosts.Count)
                                loc = planet.CommandPosts[where - 1].LocationCenter;
                            else if (where <= planet.CommandPosts.Count + planet.FgWormholes.Count)
                                loc = planet.FgWormholes[where - 1 - planet.CommandPosts.Count].LocationCenter;
                            else
                                loc = ZenmevelPoint.Create(4000, 4000);

                            int lvl;
                            if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                                lvl = 5;
                            else
                            {
                                lvl = planet.AIOriginalTechLevel;
                                if (lvl > 4)
                                    lvl = 4;
                            }

                            ForegroundObjectType typeToSeed;
                            switch(lvl)
                            {
                                case 1: typeToSeed = ForegroundObjectType.NeinzulMinorFactionSilo; break;
                                case 2: typeToSeed = ForegroundObjectType.NeinzulMinorFactionSiloII; break;
                                case 3: typeToSeed = ForegroundObjectType.NeinzulMinorFactionSiloIII; break;
                                case 4:
                                    // Tech-4 silos: below difficulty 8 they are always tier III.
                                    // From 8, a roll under (difficulty - 9) * 10 + 10 gives V and
                                    // under (difficulty - 8) * 10 + 10 gives IV. Difficulty 9
                                    // gives V on 0 to 9, IV on 10 to 19, and III otherwise.
                                    int roll6Lower = ((player.AIDifficulty - (FInt)8) * (FInt)10).IntValue;
                                    if (roll6Lower < 0)
                                        typeToSeed = ForegroundObjectType.NeinzulMinorFactionSiloIII;
                                    else
                                    { 
                                    int roll6Upper = ((player.AIDifficulty - (FInt)9) * (FInt)10).IntValue;
                                    int roll6 = mapRandom.Next(0, 100);
                                    if (roll6 < roll6Upper + 10)
                                        typeToSeed = ForegroundObjectType.NeinzulMinorFactionSiloV;
                                    else if (roll6 < roll6Lower + 10)
                                        typeToSeed = ForegroundObjectType.NeinzulMinorFactionSiloIV;
                                    else
                                        typeToSeed = ForegroundObjectType.NeinzulMinorFactionSiloIII;
                                    }
                                    break;
                                // Level 5, for originally-home planets here since core ones were
                                // skipped, falls through to the default, tier I.
                                case 5:
                                default: typeToSeed = ForegroundObjectType.NeinzulMinorFactionSilo; break;
                            }

                            AIBuyShip(typeToSeed, 8, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);

                            basesToSeed--;
                            if (basesToSeed <= 0)
                                break;
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.NeinzulMinorFactionSilo);
                }
            }

            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.LightOfTheSpire])
            {
                if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftEasy] >= 1 || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftModerate] >= 1 || Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpirecraftHard] >= 1)
                {
                    if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.Reptite))
                    {
                        if (player.Number == 8)
                        {
                            // Reptite candidates come from every planet on the map, not only team
                            // planets. Excluded are core, home, originally-home, obstacle and
                            // offroad planets, and planets linked to a player 0 to 7 home planet.
                            tempPlanetList3.Clear();

                            bool found;
                            foreach (Planet planet in Game.Instance.planets)
                            {
                                if (planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0 || planet.WasOriginallyHomePlanet || planet.IsObstacle || planet.IsOffroad)
                                    continue;

                                found = false;
                                foreach(Planet lin in planet.LinkedPlanets)
                                {
                                    if (lin.PlayerHomePlanet >= 0 && lin.PlayerHomePlanet < 8)
                                    {
                                        found = true;
                                        break;
                                    }
                                }
                                if (found)
                                    continue;

                                tempPlanetList3.Add(planet);
                            }

                            MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                            Configuration.Randomize(tempPlanetList3, mapRandom);
                            Configuration.Randomize(tempPlanetList3, mapRandom);
                            Configuration.Randomize(tempPlanetList3, mapRandom);

                            // scalarReptite grows by FInt.FromParts(0, 500) for each numEX above
                            // 1.
                            FInt scalarReptite = Mat.One;
                            if (numEX > 1)
                                scalarReptite += FInt.FromParts(0, 500) * (numEX - 1);

                            // Six tier quotas divide candidates times the scalar by 38, 20, 10, 5,
                            // 3 and 2, each floored at 2. For example, 60 candidates at scalar 1
                            // give 2, 3, 6, 12, 20 and 30.
                            int red1 = (tempPlanetList3.Count * scalarReptite / (FInt)38).IntValue;
                            if (red1 < 2)
                                red1 = 2;
                            int red2 = (tempPlanetList3.Count * scalarReptite / (FInt)20).IntValue;
                            if (red2 < 2)
                                red2 = 2;
                            int red3 = (tempPlanetList3.Count * scalarReptite / (FInt)10).IntValue;
                            if (red3 < 2)
                                red3 = 2;
                            int red4 = (tempPlanetList3.Count * scalarReptite / (FInt)5).IntValue;
                            if (red4 < 2)
                                red4 = 2;
                            int red5 = (tempPlanetList3.Count * scalarReptite / (FInt)3).IntValue;
                            if (red5 < 2)
                                red5 = 2;
                            int red6 = (tempPlanetList3.Count * scalarReptite / (FInt)2).IntValue;
                            if (red6 < 2)
                                red6 = 2;

                            List<ForegroundObjectType> typesToPickFrom = null;

                            int flatUsage = 0;
                            int minDistance = 0;
                            int numHatsPerPlanet = 0;
                            int numHatsToUse = 0;

                            // Tiers run from 6 down to 1. Each placement removes its planet from
                            // the candidates, so higher tiers claim planets first and lower tiers
                            // take what remains.
                            for (int reptiteLevel = 6; reptiteLevel > 0; reptiteLevel--)
                            {
                                typesToPickFrom = null;
                                switch(reptiteLevel)
                                {
                                    case 6: typesToPickFrom = player.AIBuyCategoriesBase[(int)BuyCategory.AsteroidsVI].SubTypes; flatUsage = red1; minDistance = 8; numHatsPerPlanet = mapRandom.Next(6, 8);
                                        break;
                                    case 5: typesToPickFrom = player.AIBuyCategoriesBase[(int)BuyCategory.AsteroidsV].SubTypes; flatUsage = red2; minDistance = 8; numHatsPerPlanet = mapRandom.Next(3, 8);
                                        break;
                                    case 4: typesToPickFrom = player.AIBuyCategoriesBase[(int)BuyCategory.AsteroidsIV].SubTypes; flatUsage = red3; minDistance = 8; numHatsPerPlanet = mapRandom.Next(3, 12);
                                        break;
                                    case 3: typesToPickFrom = player.AIBuyCategoriesBase[(int)BuyCategory.AsteroidsIII].SubTypes; flatUsage = red4; minDistance = 5; numHatsPerPlanet = mapRandom.Next(3, 12);
                                        break;
                                    case 2: typesToPickFrom = player.AIBuyCategoriesBase[(int)BuyCategory.AsteroidsII].SubTypes; flatUsage = red5; minDistance = 3; numHatsPerPlanet = mapRandom.Next(3, 16);
                                        break;
                                    case 1: typesToPickFrom = player.AIBuyCategoriesBase[(int)BuyCategory.AsteroidsI].SubTypes; flatUsage = red6; minDistance = 2; numHatsPerPlanet = mapRandom.Next(3, 16);
                                        break;
                                }

                                // The per-planet unit count is scaled by scalarReptite too; tier 6
                                // draws Next(6, 8), so 6 or 7 before scaling.
                                numHatsPerPlanet = ((FInt)numHatsPerPlanet * scalarReptite).IntValue;

                                if (typesToPickFrom == null)
                                    continue;

                                // The loop also ends when tempPlanetList3 is empty, relying on the
                                // call below taking its chosen planet out of the list.
                                while (flatUsage > 0 && tempPlanetList3.Count > 0)
                                {
                                    //this properly adjusts distances, and thusly planets!
                                    Planet planet = FindAndRemoveRandomPlanetFromListIdeallyXFarAway(tempPlanetList3, minDistance, mapRandom);

                                    // Same sampler as the guard post fallback, from 600 to 51100.
                                    // The station test is skipped for planets without a station,
                                    // since these candidates need not have one.
                                    found = true;
                                    List<OtherObject> fgResources = planet.FgResources;
                                    List<ForegroundObject> cps = planet.CommandPosts;
                                    while (found)
                                    {
                                        loc = Mat.GetRandomPointFromCircleCenter(mapRandom, ZenmevelPoint.Create(0, 0), 600, 51100, false);
                                        found = false;

                                        //loop over all resources 
                                        foreach (OtherObject oth in fgResources)
                                        {
                                            if (Mat.ApproxDistanceBetweenPointsFast(oth.LocationCenter, loc, 600) < 600)
                                            {
                                                found = true;
                                                break;
                                            }
                                        }

                                        //now check vs the home world
                                        if (!found && planet.OrbitalCommandStation != null)
                                        {
                                            if (Mat.ApproxDistanceBetweenPointsFast(planet.OrbitalCommandStation.LocationCenter, loc, 4000) < 4000)
                                                found = true;
                                        }

                                        //now check vs all existing command posts
                                        if (!found)
                                        {
                                            foreach (ForegroundObject fgo in cps)
                                            {
                                                if (Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, loc, 4000) < 4000)
                                                {
                                                    found = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    // All of a planet's units go on the one sampled point, each of
                                    // a type drawn from the tier category.
                                    numHatsToUse = numHatsPerPlanet;

                                    while (numHatsToUse > 0)
                                    {
                                        AIBuyShip(typesToPickFrom[mapRandom.Next(0, typesToPickFrom.Count)], player.Number, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);
                                        
                                        numHatsToUse--;
                                    }
                                    flatUsage--;
                                }
                            }
                        }

                        SetAICapture(player, ForegroundObjectType.Reptite);
                    }
                }

                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.SpireCivilianLeaderOutpost))
                {
                    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.SpireCivilianLeaders] >= 1)
                    {
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        Configuration.Randomize(allControlledPlanets, mapRandom);
                        // Up to 5 civilian leader outposts, owned by player 8, on far ordinary
                        // station planets.
                        int outpostsToSeed = 5;
                        foreach (Planet planet in allControlledPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet || planet.PlayerHomePlanet >= 0) //try not to do this to exodus planets, home worlds
                                continue;

                            if (planet.DistanceFromOtherPlanet < 3)
                                continue; //no nearby outer rim planets

                            loc = GetLocationForIrreplaceableThatShouldNotGoNearWormhole(planet, true, mapRandom);

                            AIBuyShip(ForegroundObjectType.SpireCivilianLeaderOutpost, 8, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);

                            outpostsToSeed--;
                            if (outpostsToSeed <= 0)
                                break;
                        }
                    }

                    SetAICapture(player, ForegroundObjectType.SpireCivilianLeaderOutpost);
                }

                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.SpireArchive))
                {
                    // Archive planet order: viable archive planets, then controlled core planets,
                    // then the player's own home planet. Each later list is tried only while no
                    // planet has been found.
                    Planet archivePlanet = null;

                    if (archivePlanet == null && allViableArchivePlanets.Count > 0)
                        archivePlanet = GetRandomPlanetWithCommandStationFrom(allViableArchivePlanets, mapRandom);

                    if (archivePlanet == null && allControlledCoreAIPlanets.Count > 0)
                        archivePlanet = GetRandomPlanetWithCommandStationFrom(allControlledCoreAIPlanets, mapRandom);

                    if (archivePlanet == null && allControlledNativePlanets.Count > 0)
                        archivePlanet = GetRandomPlanetWithCommandStationFrom(allControlledNativePlanets, mapRandom);

                    if (archivePlanet != null)
                    {
                        // The archive goes at the station on rolls under 30 or with no posts, and
                        // otherwise on a random post.
                        if (archivePlanet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 30)
                            loc = archivePlanet.OrbitalCommandStation.LocationCenter;
                        else
                            loc = archivePlanet.CommandPosts[mapRandom.Next(0, archivePlanet.CommandPosts.Count)].LocationCenter;

                        AIBuyShip(ForegroundObjectType.SpireArchive, player.Number, archivePlanet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    }

                    SetAICapture(player, ForegroundObjectType.SpireArchive);
                }
                if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.AIWarpCounterattackGuardPost) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.AIWarpCounterattackGuardPost))
                {
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    Configuration.Randomize(allControlledPlanets, mapRandom);
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allNonMinorControlledPlanets.ToArray());
                    // Warp counterattack posts are capped at controlled count * FInt.FromParts(0,
                    // 950) * difficulty / 10 and sit at stations, tiered like the nests.
                    int flatPosts = (allControlledPlanets.Count * FInt.FromParts(0, 950) * (player.AIDifficulty / (FInt)10)).IntValue;
                    foreach (Planet planet in allControlledPlanets)
                    {
                        if (planet.OrbitalCommandStation == null)
                            continue; //nothing to do

                        if (planet.DistanceFromOtherPlanet < 2)
                            continue; //don't do this to close stuff

                        loc = planet.OrbitalCommandStation.LocationCenter;

                        int lvl;
                        if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                            lvl = 5;
                        else
                        {
                            lvl = planet.AIOriginalTechLevel;
                            if (lvl > 4)
                                lvl = 4;
                        }

                        ForegroundObjectType typeToSeed;
                        switch (lvl)
                        {
                            case 1: typeToSeed = ForegroundObjectType.AIWarpCounterattackGuardPost; break;
                            case 2: typeToSeed = ForegroundObjectType.AIWarpCounterattackGuardPostII; break;
                            case 3: typeToSeed = ForegroundObjectType.AIWarpCounterattackGuardPostIII; break;
                            case 4: typeToSeed = ForegroundObjectType.AIWarpCounterattackGuardPostIV; break;
                            case 5: typeToSeed = ForegroundObjectType.AIWarpCounterattackGuardPostV; break;
                            default: typeToSeed = ForegroundObjectType.AIWarpCounterattackGuardPost; break;
                        }

                        AIBuyShip(typeToSeed, player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);

                        flatPosts--;
                        if (flatPosts <= 0)
                            break;
                    }
                    SetAICapture(player, ForegroundObjectType.AIWarpCounterattackGuardPost);
                }
            }

            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows])
            {
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.DarkSpireVengeanceSpawner))
                {
                    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] >= 1 && player.Number == 8)
                    {
                        // Twice the faction level in spawners, each owned by player 0.
                        int darkSpiresToSeed = Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.DarkSpire] * 2;
                        // Distances here come from allWormholeRelevantPlanets, matching the Dyson
                        // sphere block.
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allWormholeRelevantPlanets.ToArray());
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        Configuration.Randomize(allNonNeutralPlanets, mapRandom);
                        foreach (Planet planet in allNonNeutralPlanets)
                        {
                            if (planet.OrbitalCommandStation == null)
                                continue; //nothing to do

                            if (planet.DistanceFromOtherPlanet < 3)
                                continue; //no nearby outer rim planets

                            if (planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet)
                                continue;

                            //check not against advanced factories or advanced ship constructors etc
                            if (planet.GetCountOfType(ForegroundObjectType.AdvancedFactory) > 0
                                || planet.GetCountOfType(ForegroundObjectType.AdvancedStarshipConstructor) > 0
                                || planet.GetCountOfType(ForegroundObjectType.AISuperTerminal) > 0
                                || planet.GetCountOfType(ForegroundObjectType.DysonSphereGolem) > 0)
                                continue;

                            // The spawner sits 50000 from the origin at a whole-degree angle drawn
                            // from mapRandom.
                            loc = Mat.GetPointFromCircleCenter(ZenmevelPoint.ZeroZeroInstance, (FInt)50000, (FInt)mapRandom.Next(0, 360));

                            AIBuyShip(ForegroundObjectType.DarkSpireVengeanceSpawner, 0, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);

                            darkSpiresToSeed--;
                            if (darkSpiresToSeed <= 0)
                                break;
                        }
                    }
                    SetAICapture(player, ForegroundObjectType.DarkSpireVengeanceSpawner);
                }
            }
            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.Vengeance])
            {
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.ShowdownDevice))
                {
                    if (Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ShowdownDevices] >= 1 && player.Number == 8 && numNonObstaclesAndOffroadPlanets >= 30)
                    {
                        // Four showdown devices, each on the team planet farthest from the current
                        // source set. Each chosen planet then joins the sources, so the next
                        // distance pass pushes the next device away from it.
                        int numTerminals = 4;

                        List<Planet> allWormholeRelevantPlanetsClone = new List<Planet>();
                        allWormholeRelevantPlanetsClone.AddRange(allWormholeRelevantPlanets);

                        for (int i = 0; i < numTerminals; i++)
                        {
                            MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, allWormholeRelevantPlanetsClone.ToArray());

                            // Planets holding a Dyson sphere, dark spire spawner or super terminal
                            // are left out of each round's candidates.
                            List<Planet> allNonNeutralPlanetsCopy = new List<Planet>();
                            foreach (Planet planet in allNonNeutralPlanets)
                            {
                                if (planet.GetCountOfType(ForegroundObjectType.DysonSphereGolem) > 0
                                || planet.GetCountOfType(ForegroundObjectType.DarkSpireVengeanceSpawner) > 0
                                || planet.GetCountOfType(ForegroundObjectType.AISuperTerminal) > 0)
                                    continue;

                                allNonNeutralPlanetsCopy.Add(planet);
                            }
                            Configuration.Randomize(allNonNeutralPlanetsCopy, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanetsCopy, mapRandom);
                            Configuration.Randomize(allNonNeutralPlanetsCopy, mapRandom);

                            //want it to try to seed them as way from other one as possible
                            allNonNeutralPlanetsCopy.Sort(delegate (Planet Left, Planet Right)
                            {
                                // The comparison puts the largest DistanceFromOtherPlanet first,
                                // and the first entry is taken below.
                                return Right.DistanceFromOtherPlanet.CompareTo(Left.DistanceFromOtherPlanet);
                            });


                            if (allNonNeutralPlanetsCopy.Count > 0)
                            {
                                Planet planet = allNonNeutralPlanetsCopy[0];

                                loc = Mat.GetPointFromCircleCenter(ZenmevelPoint.ZeroZeroInstance, (FInt)50000, (FInt)mapRandom.Next(0, 360));

                                // The device is owned by the planet's controller, not by this
                                // player.
                                AIBuyShip(ForegroundObjectType.ShowdownDevice, planet.ControllingPlayer, planet.PlanetNumber, loc, -97, AIBuyShipType.ExistedSinceStart);

                                allWormholeRelevantPlanetsClone.Add(planet);
                            }
                        }
                    }
                    SetAICapture(player, ForegroundObjectType.ShowdownDevice);
                }
            }

            bool generateWithExodianBlade = false;
            // The Exodian blade runs only for player 8, with DestroyerOfWorlds on and the
            // ExodianBlade faction level above 0.
            if (Game.Instance.Options.EnabledExpansions[(int)Expansion.DestroyerOfWorlds] && Game.Instance.Options.AIMinorFactions[(int)AIMinorFaction.ExodianBlade] > 0 && player.Number == 8)
                generateWithExodianBlade = true;

            if (generateWithExodianBlade)
            {
                //first, pick a planet
                if (!player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.ExodianBladeBroken))
                {
                    List<Planet> planetsToMeasureFrom = new List<Planet>();
                    planetsToMeasureFrom.AddRange(allWormholeRelevantPlanets);
                    MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, planetsToMeasureFrom.ToArray());
                    List<Planet> candidatePlanets = new List<Planet>();
                    // maxDist tracks the farthest candidate from the wormhole-relevant sources,
                    // for the bounds below.
                    int maxDist = 0;
                    foreach (Planet planet in allNonNeutralPlanets)
                    {
                        if (planet.IsNomad)
                            continue;

                        if (planet.GetCountOfType(ForegroundObjectType.DysonSphereGolem) > 0
                                || planet.GetCountOfType(ForegroundObjectType.DarkSpireVengeanceSpawner) > 0
                                || planet.GetCountOfType(ForegroundObjectType.AISuperTerminal) > 0)
                            continue;

                        candidatePlanets.Add(planet);
                        if (planet.DistanceFromOtherPlanet > maxDist)
                            maxDist = planet.DistanceFromOtherPlanet;
                    }
                    // minDist is at least 4 and at least half of maxDist, but never above maxDist.
                    // maxDist 12 gives 6, and maxDist 3 gives 3.
                    int minDist = 4;
                    if (minDist < maxDist / 2)
                        minDist = maxDist / 2;
                    if (minDist > maxDist)
                        minDist = maxDist;
                    for (int i = 0; i < candidatePlanets.Count; i++)
                    {
                        Planet can = candidatePlanets[i];
                        if (can.DistanceFromOtherPlanet < minDist)
                            candidatePlanets.RemoveAt(i--);
                    }
                    if (candidatePlanets.Count > 0)
                    {
                        // EXcenter becomes the only distance source. Planets within maxEXDist,
                        // which is at least 4 or three quarters of maxDist, store their distance;
                        // farther ones store -maxEXDist.
                        Planet EXcenter = candidatePlanets[mapRandom.Next(0, candidatePlanets.Count)];
                        EXcenter.DistanceFromHiddenExodianBlade = 0;
                        MapGenerator.FindDistancesFromOtherPlanetsSimOrNonSim(player.Number, false, false, false, new Planet[] { EXcenter });
                        int maxEXDist = 4;
                        if (maxEXDist < maxDist * 3 / 4)
                            maxEXDist = maxDist * 3 / 4;
                        int maxEXDistActual = 0;
                        foreach(Planet planet in allNonNeutralPlanets)
                        {
                            if (planet.IsNomad)
                                continue;

                            if (planet.DistanceFromOtherPlanet > maxEXDist)
                                planet.DistanceFromHiddenExodianBlade = -maxEXDist;
                            else
                            {
                                planet.DistanceFromHiddenExodianBlade = planet.DistanceFromOtherPlanet;
                                if (maxEXDistActual < planet.DistanceFromOtherPlanet)
                                    maxEXDistActual = planet.DistanceFromOtherPlanet;
                            }
                        }

                        // One planet at the largest stored distance is flagged with
                        // DistanceFromHiddenExodianBladeIsKnownToHumans.
                        List<Planet> EXCandidates = new List<Planet>();
                        foreach(Planet planet in allNonNeutralPlanets)
                        {
                            if (planet.DistanceFromHiddenExodianBlade == maxEXDistActual)
                                EXCandidates.Add(planet);
                        }
                        if (EXCandidates.Count > 0)
                            EXCandidates[mapRandom.Next(0, EXCandidates.Count)].DistanceFromHiddenExodianBladeIsKnownToHumans = true;
                    }

                    SetAICapture(player, ForegroundObjectType.ExodianBladeBroken);
                }
            }

            if (player.AITypeData.ExtraStructureTypesToSeedInMapgen.Contains(ForegroundObjectType.SpirecraftAttritioner) && !player.AIUnitCapturablePopulation.Contains(ForegroundObjectType.SpirecraftAttritioner))
            {
                // Seven spirecraft chains of five tiers each. Level 1 to 5 picks index level - 1,
                // and idx cycles through the chains in order.
                List<ForegroundObjectType[]> listOfChainstarts = new List<ForegroundObjectType[]>();
                listOfChainstarts.Add(new ForegroundObjectType[] { ForegroundObjectType.SpirecraftAttritioner, ForegroundObjectType.SpirecraftAttritionerII, ForegroundObjectType.SpirecraftAttritionerIII, ForegroundObjectType.SpirecraftAttritionerIV, ForegroundObjectType.SpirecraftAttritionerV });
                listOfChainstarts.Add(new ForegroundObjectType[] { ForegroundObjectType.SpirecraftImplosion, ForegroundObjectType.SpirecraftImplosionII, ForegroundObjectType.SpirecraftImplosionIII, ForegroundObjectType.SpirecraftImplosionIV, ForegroundObjectType.SpirecraftImplosionV });
                listOfChainstarts.Add(new ForegroundObjectType[] { ForegroundObjectType.SpirecraftIon, ForegroundObjectType.SpirecraftIonII, ForegroundObjectType.SpirecraftIonIII, ForegroundObjectType.SpirecraftIonIV, ForegroundObjectType.SpirecraftIonV });
                listOfChainstarts.Add(new ForegroundObjectType[] { ForegroundObjectType.SpirecraftMartyr, ForegroundObjectType.SpirecraftMartyrII, ForegroundObjectType.SpirecraftMartyrIII, ForegroundObjectType.SpirecraftMartyrIV, ForegroundObjectType.SpirecraftMartyrV });
                listOfChainstarts.Add(new ForegroundObjectType[] { ForegroundObjectType.SpirecraftRam, ForegroundObjectType.SpirecraftRamII, ForegroundObjectType.SpirecraftRamIII, ForegroundObjectType.SpirecraftRamIV, ForegroundObjectType.SpirecraftRamV });
                listOfChainstarts.Add(new ForegroundObjectType[] { ForegroundObjectType.SpirecraftShieldBearer, ForegroundObjectType.SpirecraftShieldBearerII, ForegroundObjectType.SpirecraftShieldBearerIII, ForegroundObjectType.SpirecraftShieldBearerIV, ForegroundObjectType.SpirecraftShieldBearerV });
                listOfChainstarts.Add(new ForegroundObjectType[] { ForegroundObjectType.SpirecraftSiegeTower, ForegroundObjectType.SpirecraftSiegeTowerII, ForegroundObjectType.SpirecraftSiegeTowerIII, ForegroundObjectType.SpirecraftSiegeTowerIV, ForegroundObjectType.SpirecraftSiegeTowerV });
                int flatUsagePer = (10 * player.AIDifficulty).IntValue;


                int idx = 0;
                foreach (Planet planet in allControlledPlanets)
                {
                    if (planet.OrbitalCommandStation == null)
                        continue; //nothing to do

                    if (planet.DistanceFromOtherPlanet < 3)
                        continue; //no immediately nearby

                    // Non-home, non-core planets are kept only on a roll of Next(0, 100) at or
                    // below 10 * difficulty.
                    if (!(planet.PlayerHomePlanet >= 0 || planet.IsCoreAIPlanet))
                    {
                        if (mapRandom.Next(0, 100) > flatUsagePer)
                            continue;
                    }

                    int lvl;
                    if (planet.WasOriginallyHomePlanet || planet.IsCoreAIPlanet)
                        lvl = 5;
                    else
                    {
                        lvl = planet.AIOriginalTechLevel;
                        if (lvl > 4)
                            lvl = 4;
                    }

                    if (planet.CommandPosts.Count == 0 || mapRandom.Next(0, 100) < 50)
                        loc = planet.OrbitalCommandStation.LocationCenter;
                    else
                        loc = planet.CommandPosts[mapRandom.Next(0, planet.CommandPosts.Count)].LocationCenter;

                    AIBuyShip(listOfChainstarts[idx][lvl - 1], player.Number, planet.PlanetNumber, loc, -1, AIBuyShipType.ExistedSinceStart);
                    idx++;
                    if (idx >= listOfChainstarts.Count)
                        idx = 0;
                }

                SetAICapture(player, ForegroundObjectType.SpirecraftAttritioner);
            }

            // Records every type in the random-seed list, including any a difficulty or size gate
            // skipped above.
            foreach (ForegroundObjectType type in otherTypesWeCanSeedRandomly)
                SetAICapture(player, type);
        }
    }
}
