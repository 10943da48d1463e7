/*
 * Builds, for each AI subcommander type, the command station and guard post unit types it may use
 * at each mark, and how it places them on a planet. Initialize builds one instance per type into
 * Lookup. The constructor fills the per-mark lists through the Add helpers, which derive guard
 * post names by appending a mark suffix to the base enum name. GetEligibleList filters Lookup by
 * expansion availability. GetCommandStationType, GetNonCoreGuardPostTypes and the GetPointToTry
 * methods then read the lists and placement flags for a given planet. Initialize must run before
 * any lookup, and GetEligibleList and GetCommandStationType reuse shared static lists.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// This is static data that is specific to AI subcommanders, but all are runtime only and not generated ahead of time (thus nots in StaticData)
/// </summary>
public class AISubcommanderTypeData
{
    public readonly AISubcommanderType Type = AISubcommanderType.None;
    //fields should be only as readonly as possible, so that we can hot-reload this later
    private readonly Expansion AssociatedExpansion = Expansion.None;
    /// <summary>
    /// Placement flags set in the constructor. The GetPointToTry methods test them in a fixed
    /// order, so when two competing flags are both set, only the first one tested is used.
    /// </summary>
    private readonly bool PlacesCommandStationFarFromWormholes = false;
    private readonly bool PlacesCommandStationInAttackRangeOfWormholes = false;
    private readonly bool PlacesGuardPostsFarFromWormholesAndEachOther = false;
    private readonly bool PlacesGuardPostsInAttackRangeOfWormholes = false;
    private readonly bool PlacesGuardPostsVeryNearCommandStation = false;
    private readonly bool TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes = false;
    private readonly List<ForegroundObjectType>[] EligibleCommandStationTypesByMark = new List<ForegroundObjectType>[5];
    private readonly List<ForegroundObjectType>[] EligibleGuardPostTypesByMark = new List<ForegroundObjectType>[5];
    /// <summary>
    /// Stays zero for every type except RudeGesture, which sets it to 4. GetNonCoreGuardPostTypes
    /// only hands it back to its caller through an out parameter.
    /// </summary>
    private readonly int CanOnlyPickFirstTypeBeforeGuardPostCount = 0;
    /// <summary>
    /// Always starts with five empty lists per array. A type with no case below, such as None,
    /// keeps empty lists, no associated expansion and all flags false.
    /// </summary>
    public AISubcommanderTypeData(AISubcommanderType Type)
    {
        this.Type = Type;

        // The lists must exist before the switch, because every Add helper appends into them by
        // index and would fail on a null slot.
        for (int i = 0; i < 5; i++)
        {
            //initialize these to empty, because some commanders don't need them
            EligibleCommandStationTypesByMark[i] = new List<ForegroundObjectType>();
            EligibleGuardPostTypesByMark[i] = new List<ForegroundObjectType>();
        }
        switch (this.Type)
        {
            case AISubcommanderType.Normal:
                {
                    AddEligibleCommandStationTypesForMark(1, ForegroundObjectType.OrbitalCommandStationAI);
                    AddEligibleCommandStationTypesForMark(2, ForegroundObjectType.OrbitalCommandStationAI);
                    AddEligibleCommandStationTypesForMark(3, ForegroundObjectType.OrbitalCommandStationIIAI);
                    AddEligibleCommandStationTypesForMark(4, ForegroundObjectType.OrbitalCommandStationIIIAI);
                    AddEligibleCommandStationTypesForMark(5, ForegroundObjectType.OrbitalCommandStationIIIAI);
                    AddStandardGuardPosts();
                    break;
                }
            case AISubcommanderType.Obstructionist:
                {
                    this.AssociatedExpansion = Expansion.Vengeance;
                    PlacesCommandStationFarFromWormholes = true;
                    PlacesGuardPostsInAttackRangeOfWormholes = true;
                    AddEligibleCommandStationTypesForAllMarks(
                        ForegroundObjectType.AICommandStation_Gravity,
                        ForegroundObjectType.AICommandStation_MunitionsBoosting,
                        ForegroundObjectType.AICommandStation_TroopAccelerating,
                        ForegroundObjectType.AICommandStation_Translocator
                    );
                    AddStandardGuardPosts();
                    // Adding these five types ten times per mark weights them. A buy-category type
                    // that matches ten entries is returned ten times by GetNonCoreGuardPostTypes.
                    // The spire shield post ends up with eleven entries, because the standard set
                    // already holds one.
                    AddEligibleGuardPostTypes_UseMarkInference(10,
                        ForegroundObjectType.AIGuardPost_Spider,
                        ForegroundObjectType.AIGuardPost_Tractor,
                        ForegroundObjectType.AIGuardPost_Widow,
                        ForegroundObjectType.AIGuardPost_Disassembler,
                        ForegroundObjectType.AISpireShieldSphereGuardPost
                    );
                    break;
                }
            case AISubcommanderType.KnifeFighter:
                {
                    this.AssociatedExpansion = Expansion.Vengeance;
                    PlacesCommandStationInAttackRangeOfWormholes = true;
                    PlacesGuardPostsInAttackRangeOfWormholes = true;
                    AddEligibleCommandStationTypesForAllMarks(
                        ForegroundObjectType.AICommandStation_Missile,
                        ForegroundObjectType.AICommandStation_MunitionsBoosting,
                        ForegroundObjectType.AICommandStation_PhotonLance,
                        ForegroundObjectType.AICommandStation_TroopAccelerating,
                        ForegroundObjectType.AICommandStation_Laser,
                        ForegroundObjectType.AICommandStation_MLRS,
                        ForegroundObjectType.AICommandStation_Needler
                    );
                    // KnifeFighter skips the standard set. It keeps one copy of five standard
                    // posts per mark and ten copies of its two Vengeance posts.
                    AddEligibleGuardPostTypes_UseMarkInference(1,
                        ForegroundObjectType.AIShortRangeGuardPost,
                        ForegroundObjectType.AIMLRSGuardPost,
                        ForegroundObjectType.AIMissileGuardPost,
                        ForegroundObjectType.AIPassiveGuardPost,
                        ForegroundObjectType.AIArachnidGuardPost
                    );
                    AddEligibleGuardPostTypes_UseMarkInference(10,
                        ForegroundObjectType.AIGuardPost_Enclave,
                        ForegroundObjectType.AIGuardPost_MunitionsBoosting
                    );
                    break;
                }
            case AISubcommanderType.Lobber:
                {
                    this.AssociatedExpansion = Expansion.Vengeance;
                    PlacesCommandStationInAttackRangeOfWormholes = true;
                    PlacesGuardPostsInAttackRangeOfWormholes = true;
                    // Only Lobber sets this flag. It makes the wormhole placement search in both
                    // GetPointToTry methods push away candidates that have a wormhole within half
                    // the search radius.
                    TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes = true;
                    AddEligibleCommandStationTypesForAllMarks(
                        ForegroundObjectType.AICommandStation_Missile,
                        ForegroundObjectType.AICommandStation_MunitionsBoosting,
                        ForegroundObjectType.AICommandStation_Sniper,
                        ForegroundObjectType.AICommandStation_TroopAccelerating
                    );
                    AddEligibleGuardPostTypes_UseMarkInference(10,
                        ForegroundObjectType.AIGuardPost_Implosion,
                        ForegroundObjectType.AIGuardPost_Plasma,
                        ForegroundObjectType.AIGuardPost_Sniper
                    );
                    break;
                }
            case AISubcommanderType.Bunkerer:
                {
                    this.AssociatedExpansion = Expansion.Vengeance;
                    PlacesCommandStationFarFromWormholes = true;
                    PlacesGuardPostsVeryNearCommandStation = true;
                    AddEligibleCommandStationTypesForAllMarks(
                        ForegroundObjectType.AICommandStation_TroopAccelerating,
                        ForegroundObjectType.AICommandStation_MunitionsBoosting,
                        ForegroundObjectType.AICommandStation_Gravity,
                        ForegroundObjectType.AICommandStation_Translocator
                    );
                    AddStandardGuardPosts();
                    // Adds four copies of each Vengeance post per mark, on top of the single-copy
                    // standard set.
                    AddVengeanceGuardPosts(4);
                    break;
                }
            case AISubcommanderType.RudeGesture:
                {
                    this.AssociatedExpansion = Expansion.Vengeance;
                    PlacesCommandStationFarFromWormholes = true;
                    PlacesGuardPostsVeryNearCommandStation = true;
                    AddEligibleCommandStationTypesForAllMarks(
                        ForegroundObjectType.AICommandStation_TroopAccelerating,
                        ForegroundObjectType.AICommandStation_MunitionsBoosting,
                        ForegroundObjectType.AICommandStation_Gravity,
                        ForegroundObjectType.AICommandStation_Translocator,
                        ForegroundObjectType.AICommandStation_Missile,
                        ForegroundObjectType.AICommandStation_Tachyon
                    );
                    // No count is given, so the params overload adds one copy of each type per
                    // mark.
                    AddEligibleGuardPostTypes_UseMarkInference(
                        ForegroundObjectType.AIWarpCounterattackGuardPost,
                        ForegroundObjectType.AISpireShieldSphereGuardPost,
                        ForegroundObjectType.AIGuardPost_Implosion,
                        ForegroundObjectType.AIArachnidGuardPost
                    );
                    CanOnlyPickFirstTypeBeforeGuardPostCount = 4;//only four guard post types eligible
                    break;
                }
            case AISubcommanderType.Paranoid:
                {
                    this.AssociatedExpansion = Expansion.Vengeance;
                    PlacesCommandStationFarFromWormholes = true;
                    PlacesGuardPostsFarFromWormholesAndEachOther = true;
                    AddEligibleCommandStationTypesForAllMarks(
                        ForegroundObjectType.AICommandStation_Tachyon,
                        ForegroundObjectType.AICommandStation_Gravity,
                        ForegroundObjectType.AICommandStation_Translocator
                    );
                    // Paranoid's only guard post is the command station shield post, with one
                    // entry per mark.
                    AddEligibleGuardPostTypes_UseMarkInference(ForegroundObjectType.AICommandStationShieldGuardPost);
                    break;
                }
        }
    }
    /// <summary>
    /// Appends nine standard posts per mark with the inferred mark suffix. It then adds the special
    /// forces post at every mark under its plain name, since that post goes through no suffix
    /// inference.
    /// </summary>
    private void AddStandardGuardPosts()
    {
        AddEligibleGuardPostTypes_UseMarkInference(
            ForegroundObjectType.AISpireShieldSphereGuardPost,
            ForegroundObjectType.AIShortRangeGuardPost,
            ForegroundObjectType.AIStealthGuardPost,
            ForegroundObjectType.AIMLRSGuardPost,
            ForegroundObjectType.AIMissileGuardPost,
            ForegroundObjectType.AIArachnidGuardPost,
            ForegroundObjectType.AIPassiveGuardPost,
            ForegroundObjectType.AICommandStationShieldGuardPost,
            ForegroundObjectType.AIWarpCounterattackGuardPost
        );
        for (int i = 1; i <= 5; i++)
            AddEligibleGuardPostTypesForMark(i, ForegroundObjectType.SpecialForcesCommandPost);
    }
    private void AddVengeanceGuardPosts(int Times)
    {
        AddEligibleGuardPostTypes_UseMarkInference(Times,
                            ForegroundObjectType.AIGuardPost_Disassembler,
                            ForegroundObjectType.AIGuardPost_Enclave,
                            ForegroundObjectType.AIGuardPost_Gravity,
                            ForegroundObjectType.AIGuardPost_Implosion,
                            ForegroundObjectType.AIGuardPost_MunitionsBoosting,
                            ForegroundObjectType.AIGuardPost_Plasma,
                            ForegroundObjectType.AIGuardPost_Sniper,
                            ForegroundObjectType.AIGuardPost_Spider,
                            ForegroundObjectType.AIGuardPost_Tachyon,
                            ForegroundObjectType.AIGuardPost_Tractor,
                            ForegroundObjectType.AIGuardPost_Widow
                           );
    }
    private void AddEligibleCommandStationTypesForMark(int Mark, params ForegroundObjectType[] Types)
    {
        int Index = Mark - 1;
        foreach (ForegroundObjectType Type in Types)
            EligibleCommandStationTypesByMark[Index].Add(Type);
    }
    private void AddEligibleCommandStationTypesForAllMarks(params ForegroundObjectType[] Types)
    {
        for (int i = 1; i <= 5; i++)
            AddEligibleCommandStationTypesForMark(i, Types);
    }
    private void AddEligibleGuardPostTypesForMark(int Mark, params ForegroundObjectType[] Types)
    {
        int Index = Mark - 1;
        foreach (ForegroundObjectType Type in Types)
            EligibleGuardPostTypesByMark[Index].Add(Type);
    }
    /// <summary>
    /// Repeats the whole per-mark inference TimesToAdd times, so each type gains TimesToAdd entries
    /// in every mark's list. A count of zero or less adds nothing.
    /// </summary>
    private void AddEligibleGuardPostTypes_UseMarkInference(int TimesToAdd, params ForegroundObjectType[] Types)
    {
        for (int i = 0; i < TimesToAdd; i++)
            AddEligibleGuardPostTypes_UseMarkInference(Types);
    }
    /// <summary>
    /// Derives each mark's variant from the base enum name. Slot 0 uses the name unchanged, and
    /// slots 1 to 4 append II, III, IV and V.
    /// </summary>
    private void AddEligibleGuardPostTypes_UseMarkInference(params ForegroundObjectType[] Types)
    {
        string MarkSuffix;
        for (int i = 0; i < 5; i++)
        {
            switch (i)
            {
                case 0:
                    MarkSuffix = "";
                    break;
                case 1:
                    MarkSuffix = "II";
                    break;
                case 2:
                    MarkSuffix = "III";
                    break;
                case 3:
                    MarkSuffix = "IV";
                    break;
                default://4
                    MarkSuffix = "V";
                    break;
            }
            foreach (ForegroundObjectType Type in Types)
            {
                // For example, AIMLRSGuardPost in slot 2 parses AIMLRSGuardPostIII. Enum.Parse
                // throws if the built name is not a member, so every type passed here needs all
                // four suffixed members.
                EligibleGuardPostTypesByMark[i].Add((ForegroundObjectType)Enum.Parse(typeof(ForegroundObjectType), Type.ToString() + MarkSuffix));
            }
        }
    }

    //static methods
    public static void Initialize()
    {
        // Runs once. Later calls return without rebuilding Lookup.
        if (HasInitialized)
            return;
        HasInitialized = true;

        AISubcommanderTypeData Datum;
        // Covers every value from None up to but not including Length, which is the size of
        // Lookup, so every slot is filled, None included.
        for (AISubcommanderType Type = AISubcommanderType.None; Type < AISubcommanderType.Length; Type++)
        {
            Datum = new AISubcommanderTypeData(Type);
            Lookup[(int)Type] = Datum;
        }
    }
    /// <summary>
    /// A type with no associated expansion is always eligible. Otherwise the expansion must be
    /// enabled in the game options and its status must be TrialOnly or Available.
    /// </summary>
    private bool GetIsEligible()
    {
        bool IsEligible = false;

        //some types are expansion-gated
        if (AssociatedExpansion != Expansion.None)
            if (!Game.Instance.Options.EnabledExpansions[(int)AssociatedExpansion])
                return false;
        if (AssociatedExpansion != Expansion.None)
        {
            IsEligible = false;
            switch (Game.GetExpansionStatus(this.AssociatedExpansion))
            {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    IsEligible = true;
                    break;
            }
            if (!IsEligible)
                return false;
        }
        return true;
    }
    /// <summary>
    /// Returns the shared WorkingList, which the next call clears, so a caller that keeps the
    /// result must copy it first. Input order is kept, and a type listed twice in TypesToTry
    /// appears twice.
    /// </summary>
    public static List<AISubcommanderTypeData> GetEligibleList(List<AISubcommanderType> TypesToTry)
    {
        WorkingList.Clear();

        AISubcommanderType AISubType;
        AISubcommanderTypeData Data;
        for (int i = 0; i < TypesToTry.Count; i++)
        {
            AISubType = TypesToTry[i];
            // Lookup is filled only by Initialize, so Initialize must have run before this.
            Data = Lookup[(int)AISubType];

            if (!Data.GetIsEligible())
                continue;

            WorkingList.Add(Data);
        }

        return WorkingList;
    }
    public static List<AISubcommanderTypeData> WorkingList = new List<AISubcommanderTypeData>();
    public static AISubcommanderTypeData[] Lookup = new AISubcommanderTypeData[(int)AISubcommanderType.Length];
    /// <summary>
    /// Drops the types the database reports as disabled from the planet's mark list, then picks one
    /// of the rest at random. Returns None when nothing remains.
    /// </summary>
    public ForegroundObjectType GetCommandStationType(Planet Planet, MersenneTwister RandomToUse)
    {
        tempTypeList.Clear();

        // Core AI planets use mark V. Other planets use their original tech level, which must be 1
        // to 5 so that the decremented index stays within the five slots.
        int MarkIndex = Planet.IsCoreAIPlanet ? 5 : Planet.AIOriginalTechLevel;
        MarkIndex--;

        ForegroundObjectType Type;
        for (int i = 0; i < EligibleCommandStationTypesByMark[MarkIndex].Count; i++)
        {
            Type = EligibleCommandStationTypesByMark[MarkIndex][i];
            if (DatabaseContent.IsShipDisabledForNonTriangleOrBonusRelatedReason(false, Type))
                continue;
            tempTypeList.Add(Type);
        }
        // The shared tempTypeList is cleared both before and after use, so it holds nothing
        // between calls.
        ForegroundObjectType ToReturn = tempTypeList.Count <= 0 ? ForegroundObjectType.None : tempTypeList[RandomToUse.Next(0, tempTypeList.Count)];
        tempTypeList.Clear();
        return ToReturn;
    }
    /// <summary>
    /// Returns a new list of the player's guard posts from the buy category for the planet's mark
    /// that also appear in this subcommander's list for that mark. Each type repeats once per
    /// matching entry, and the list is ordered by the type's first position in the subcommander's
    /// list.
    /// </summary>
    public List<ForegroundObjectType> GetNonCoreGuardPostTypes(Planet Planet, MersenneTwister RandomToUse, out int CanOnlyPickFirstTypeBeforeGuardPostCount)
    {
        Player Player = Game.Instance.players[Planet.ControllingPlayer];
        int MarkIndex = Planet.IsCoreAIPlanet ? 5 : Planet.AIOriginalTechLevel;
        int planetMarkIndex = MarkIndex - 1;//we need it in terms of list index, and we are now done using the mark for explicit mark references

        BuyCategory Cat;
        // Any mark other than 1 to 4 maps to category V here, but planetMarkIndex still needs a
        // value from 0 to 4 for the list lookups below.
        switch (MarkIndex)
        {
            case 1:
                Cat = BuyCategory.AIGuardPostsI;
                break;
            case 2:
                Cat = BuyCategory.AIGuardPostsII;
                break;
            case 3:
                Cat = BuyCategory.AIGuardPostsIII;
                break;
            case 4:
                Cat = BuyCategory.AIGuardPostsIV;
                break;
            default://5
                Cat = BuyCategory.AIGuardPostsV;
                break;
        }
        List<ForegroundObjectType> Posts = Player.AIBuyCategoriesBase[(int)Cat].SubTypes;

        List<ForegroundObjectType> ToReturn = new List<ForegroundObjectType>();
        ForegroundObjectType Type;
        for (int i = 0; i < Posts.Count; i++)
        {
            Type = Posts[i];
            // The loop does not stop at a match, so a type listed ten times for this mark is added
            // ten times.
            for (int j = 0; j < EligibleGuardPostTypesByMark[planetMarkIndex].Count; j++)
            {
                if (EligibleGuardPostTypesByMark[planetMarkIndex][j] != Type)
                    continue;
                ToReturn.Add(Type);
            }
        }

        //since some guard posts need to be distant from one another, order the list according to our desired preferences before handing it back.
        ToReturn.Sort(
            delegate (ForegroundObjectType Left, ForegroundObjectType Right)
            {
                // IndexOf gives the first position, so repeats of one type share a sort key and
                // stay together. Types follow the order in which the constructor added them. For
                // example, with the standard set added first, the spire shield post at position 0
                // sorts ahead of every other post.
                return EligibleGuardPostTypesByMark[planetMarkIndex].IndexOf(Left).CompareTo(EligibleGuardPostTypesByMark[planetMarkIndex].IndexOf(Right));
            }
        );

        CanOnlyPickFirstTypeBeforeGuardPostCount = this.CanOnlyPickFirstTypeBeforeGuardPostCount;//since it is a readonly field we can't pass it as a ref or out - instead, we just pass it back out here like this!
        return ToReturn;
    }
    /// <summary>
    /// Far from wormholes takes priority over attack range. With neither flag set, Mat picks a
    /// random point around the origin.
    /// </summary>
    public ZenmevelPoint GetPointToTryForCommandStation(ForegroundObjectType StationType, Planet planet, MersenneTwister RandomToUse)
    {
        if (PlacesCommandStationFarFromWormholes)
            return AIStartup.GetLocationForIrreplaceableThatShouldNotGoNearWormhole(planet, true, RandomToUse);
        else if (this.PlacesCommandStationInAttackRangeOfWormholes)
            return GetLocationForObjectThatIsInAttackRangeOfWormholes(StationType, planet, this.TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes, RandomToUse);
        return Mat.GetRandomPointFromCircleCenter(RandomToUse, ZenmevelPoint.Create(0, 0), 600, 51100, false);
    }
    /// <summary>
    /// Tests far from wormholes first, then attack range, then near the command station. If the
    /// last flag is set but the planet has no command station yet, or if no flag is set, the origin
    /// is returned. The station therefore has to exist before its posts can cluster around it.
    /// </summary>
    public ZenmevelPoint GetPointToTryForGuardPost(ForegroundObjectType PostType, Planet planet, MersenneTwister RandomToUse)
    {
        if (PlacesGuardPostsFarFromWormholesAndEachOther)
            return AIStartup.GetLocationForIrreplaceableThatShouldNotGoNearWormhole(planet, true, true, RandomToUse);
        else if (PlacesGuardPostsInAttackRangeOfWormholes)
            return GetLocationForObjectThatIsInAttackRangeOfWormholes(PostType, planet, this.TriesToNotPlaceStuffMuchCloserThanAttackRangeOfWormholes, RandomToUse);
        else if (PlacesGuardPostsVeryNearCommandStation)
        {
            if (planet.OrbitalCommandStation != null)
                return planet.OrbitalCommandStation.LocationCenter;
        }
        return ZenmevelPoint.ZeroZeroInstance;
    }

    /// <summary>
    /// Scores points spaced 10 degrees apart on a circle around one randomly drawn wormhole, and
    /// keeps the point that lies within range of the most wormholes.
    /// </summary>
    private static ZenmevelPoint GetLocationForObjectThatIsInAttackRangeOfWormholes(ForegroundObjectType PostType, Planet planet, bool NotMuchCloserThanAttackRange, MersenneTwister RandomToUse)
    {
        ForegroundUnitTypeImmutable Immutable = DatabaseContent.ImmutableUnitTypes[(int)PostType];
        // The base range is attack range minus 1000. The first special ability that matches below
        // replaces it, and the later branches are skipped.
        int DesiredRange = Immutable.AttackRange - 1000;
        if (Immutable.TractorBeamRange > 0)
            DesiredRange = Immutable.TractorBeamRange - 1000;
        else if (Immutable.CreatesForceField && Immutable.MaxForceFieldRadius > 0)
            DesiredRange = Immutable.MaxForceFieldRadius / 2;
        else if (Immutable.GravitationalBeamRange > 0 && Immutable.GravitationalBeamRange < 100000)
            DesiredRange = Immutable.GravitationalBeamRange / 2;
        else if (Immutable.MunitionsBoostRange > 0 && Immutable.GravitationalBeamRange < 100000)
            DesiredRange = Immutable.MunitionsBoostRange / 2;
        else if (Immutable.SwallowsEnemyShips && Immutable.SecondaryEngineeringRange > 0)
            DesiredRange = Immutable.SecondaryEngineeringRange - 1000;
        // Clamps the range to 1000 through 30000. For example, AttackRange 1500 gives 500, which
        // is raised to 1000, and TractorBeamRange 5000 gives 4000.
        if (DesiredRange < 1000)
            DesiredRange = 1000;
        if (DesiredRange > 30000)
            DesiredRange = 30000;

        // Must hold at least one wormhole, since one is drawn at random and used as the circle's
        // center.
        List<OtherObject> Wormholes = planet.FgWormholes;

        //start with a random wormhole
        OtherObject Wormhole = Wormholes[RandomToUse.Next(0, Wormholes.Count)];
        // The circle radius sits 500 inside the desired range, so the starting wormhole normally
        // counts toward each candidate's score. For DesiredRange 7000, the radius is 6500 and
        // GoodSearchRange is 3250.
        int Range = DesiredRange - 500;
        // Stays zero unless NotMuchCloserThanAttackRange is set.
        int GoodSearchRange = 0;
        if (NotMuchCloserThanAttackRange)
            GoodSearchRange = Range / 2;
        // If every candidate is out of bounds, the starting wormhole's own center is returned.
        ZenmevelPoint Best = Wormhole.LocationCenter;
        int BestScore = -1;
        bool BestScoreHasGoodSearch = false;
        ZenmevelPoint Candidate;
        int CandidateScore;
        bool CandidateHasGoodSearch;
        OtherObject TestObj;
        int RangeToCandidate;
        // Angles 0 to 350 in steps of 10 give 36 candidates.
        for (int Degrees = 0; Degrees < 360; Degrees += 10)
        {
            //instead of choosing a random point on the circle, we do a bullseye - always start at 12 and work our way around
            Candidate = Mat.GetPointFromCircleCenter(Wormhole.LocationCenter, Range, Degrees);
            
            //it also is OOB test
            if (Mat.ApproxDistanceBetweenPointsFast(Candidate, ZenmevelPoint.ZeroZeroInstance, 60000) >= 60000)
                continue;
            
            //now we score it (to minimize unnecessary location computation)
            CandidateScore = 0;
            // Becomes true when any wormhole lies within GoodSearchRange of the candidate.
            CandidateHasGoodSearch = false;
            for (int i = 0; i < Wormholes.Count; i++)
            {
                TestObj = Wormholes[i];
                RangeToCandidate = Mat.ApproxDistanceBetweenPointsFast(Candidate, TestObj.LocationCenter, DesiredRange);
                if (RangeToCandidate < DesiredRange)
                    CandidateScore++;
                if (RangeToCandidate < GoodSearchRange)
                    CandidateHasGoodSearch = true;
            }
            // The first in-bounds candidate is always taken. After that, a higher score replaces
            // the best, and a candidate with no wormhole within GoodSearchRange replaces a best
            // that has one, even at a lower score. On a tie, the earlier angle is kept.
            if (BestScore == -1 || CandidateScore > BestScore || (BestScoreHasGoodSearch && !CandidateHasGoodSearch))
            {
                Best = Candidate;
                BestScore = CandidateScore;
                BestScoreHasGoodSearch = CandidateHasGoodSearch;
            }
        }

        return Best;
    }
    /// <summary>
    /// Scratch list shared by every call to GetCommandStationType.
    /// </summary>
    private static readonly List<ForegroundObjectType> tempTypeList = new List<ForegroundObjectType>();

    //local fields
    private static bool HasInitialized = false;
}
