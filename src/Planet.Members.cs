using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Planet
{
    #region Identity and placement
    public int PlanetNumber;
    public PlanetType Type;
    /// <summary>Set through Name, which also keeps NameWidth in step.</summary>
    private string name = "";
    /// <summary>Pixel width of Name in the MediumInfo font, cached by the Name setter.</summary>
    public int NameWidth;
    /// <summary>Which of the image variants of this type the map generator picked (1 and up).</summary>
    public int ImageTypeAddendum;
    /// <summary>Body image on the galaxy map; only obstacles have one.</summary>
    public GameImage Image;
    /// <summary>Seed of this planet's starfield backdrop, handed out when the map is set up.</summary>
    public int StarfieldStyle;
    public string Notes = "";
    /// <summary>The planet's layout position in each alternate galaxy layout, indexed by layout.</summary>
    public ZenmevelPoint[] DisplayOnly_AlternateGalaxyLayoutLocationCenters;
    public List<Planet> LinkedPlanets;
    /// <summary>Planet numbers of the links as read from a save; the links are resolved from them once all planets exist.</summary>
    public List<int> LinkedPlanetIds;
    public bool IsOffroad;
    public bool IsNomad;
    public int NomadMapSeedUsedForPlacingWormholes;
    public bool IsValidStartingPosition;
    /// <summary>Only kept while a save is loaded, so deposits and wormholes come back where they were.</summary>
    public List<ZenmevelPoint> OnLoadOnly_MetalDepositPoints;
    public List<ZenmevelPoint> OnLoadOnly_WormholePoints;
    /// <summary>Wait points per target planet number, worked out once by GetStandardWaitPoint.</summary>
    public ZenmevelSparseLookup<int, ZenmevelPoint> tempComputed_GetNonCommandStationWaitPoint = ZenmevelSparseLookup<int, ZenmevelPoint>.Create();

    /// <summary>Black holes, asteroid belts and gas clouds block the map; they never get links, owners or units.</summary>
    public bool IsObstacle { get { return IsTypeObstacle(this.Type); } }

    public static bool IsTypeObstacle(PlanetType Type)
    {
        return Type == PlanetType.BlackHole || Type == PlanetType.AsteroidBelt || Type == PlanetType.InterstellarGas;
    }
    #endregion

    #region Ownership and history
    /// <summary>Player number of the owner, or -1 for none. Changed through SetControllingPlayer.</summary>
    public int ControllingPlayer = -1;
    /// <summary>The owner each player last saw, indexed by player number; -1 for none.</summary>
    public int[] LastKnownControllingPlayers;
    /// <summary>Number of the player whose home this is, or -1.</summary>
    public int PlayerHomePlanet = -1;
    public bool WasOriginallyHomePlanet;
    public bool IsCoreAIPlanet;
    public bool HasEverBeenSeen;
    public bool HasEverBeenControlledByHumanPlayer;
    /// <summary>Game second of the last scouting, or -1 if never scouted.</summary>
    public int LastScoutedGameSecond = -1;
    public bool IsDestroyed;
    public bool IsRemovedFromGame;
    public int DevelopmentLevel;
    /// <summary>Game second at which a decolonization order completes, or -1 when none is pending.</summary>
    public int DecolonizingAtGameSecond = -1;
    public int HumanCommandStationDeathRebuildStalledUntil;
    public bool HasEverHadCoreShieldGeneratorDuringThisSession;
    /// <summary>Per player number, the game second a unit of that player last died by violence here.</summary>
    public int[] GameSecondOfLastViolentUnitDeathByControllingPlayer;
    /// <summary>Per player, the priority set on this planet, or -1 for none.</summary>
    public int[] PlanetPriorities;
    /// <summary>Per player, who last set that priority, or -1.</summary>
    public int[] PlanetPriorityLastSetBy;
    public List<Flare> Flares;
    public List<InboundWave> InboundWaves;
    private int[] playerIncomingWaveCount;
    /// <summary>Loca keys of the presence alerts shown for this planet, with and without a click target.</summary>
    public List<string> ClickablePresenceAlertLocaValues;
    public List<string> NonClickablePresenceAlertLocaValues;
    #endregion

    #region Units
    /// <summary>Index 0 is the human team's view and index 1 the AI team's.</summary>
    public PlanetUnitRollup[] TeamUnits;
    /// <summary>One rollup per player number.</summary>
    public PlanetUnitHumanRollup[] PlayerUnits;
    public ForegroundObject OrbitalCommandStation;
    public bool IsFullColdStorage;
    #endregion

    #region AI
    public int AIStrengthLevel;
    public int AIStrengthLevelFinal;
    public int AIOriginalTechLevel;
    public int AIUpgradeTechLevelAmount;
    /// <summary>Out of 10: how likely each defensive structure is placed at map start. Saves without it use 7.</summary>
    public int AIDefensiveLevel = 7;
    public AISubcommanderType SubcommanderType = AISubcommanderType.None;
    public ShipType PrimaryReinforcementType = ShipType.None;
    public ShipType SecondaryReinforcementType = ShipType.None;
    public ShipType TertiaryReinforcementType = ShipType.None;
    public FInt CurrentStarshipGuardianReinforcementBalance = Mat.Zero;
    public FInt CurrentFleetshipReinforcementBalance = Mat.Zero;
    public FInt CurrentExperimentalReinforcementBalance = Mat.Zero;
    public int LastCarrierDeployedSecondSim;
    public bool IsAIAwareOfPlayerDeepStrike;
    /// <summary>Bonus ship types the AI holds designs of here.</summary>
    public List<ShipType> AIBonusTypesTiedToThisPlanet;
    public List<ShipType> AvailableBonusTypes;
    /// <summary>Per human player (0 to 7), how many bonus types that player may still unlock here.</summary>
    public int[] RemainingBonusShipTypeUnlocksByPlayer;
    public ShipType StartingBonusShipType = ShipType.None;
    public GameImage StartingBonusShipTypeImage;
    public GameImage StartingBonusShipTypeBorderImage;
    private bool haveAlreadyCalledSinceStart_EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS;
    public int AvailableSalvage;
    /// <summary>Hops to the hidden exodian blade; -1 when very distant, below -1 the negated lower bound.</summary>
    public int DistanceFromHiddenExodianBlade = -1;
    public bool DistanceFromHiddenExodianBladeIsKnownToHumans;
    public bool HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture;
    #endregion

    #region Hacking
    public List<HackerType> PreviouslyPerformedHackingTypes;
    /// <summary>Hacks human saboteurs run here right now; rebuilt every second.</summary>
    public List<HackerType> ActivePlayerHackingTypes;
    /// <summary>Game second at which each hacking debuff runs out; -1 for one that never does.</summary>
    public ZenmevelSparseLookup<HackerType, int> HackingExpirationGameSecondsByType = ZenmevelSparseLookup<HackerType, int>.Create();
    public FInt HackingResponseSecondsToDoAfterProvocationEnds = Mat.Zero;
    public int SuperterminalTicksToDoAfterSuperterminalDies;

    /// <summary>Seconds below 0 make a debuff that never runs out.</summary>
    public void ApplyHackingDebuff(HackerType Type, int Seconds)
    {
        if (Seconds < 0)
            this.HackingExpirationGameSecondsByType.SetItemForKey(Type, -1);
        else
            this.HackingExpirationGameSecondsByType.SetItemForKey(Type, Game.Instance.GameSecond + Seconds);
    }

    public bool GetIsHackingDebuffActive(HackerType Type)
    {
        if (!this.HackingExpirationGameSecondsByType.GetHasKey(Type))
            return false;
        int expiresAt = this.HackingExpirationGameSecondsByType.GetItemForKey(Type);
        return expiresAt < 0 || expiresAt > Game.Instance.GameSecond;
    }

    /// <summary>-1 for a debuff that never runs out, 0 for one that is not active.</summary>
    public int GetSecondsLeftOnHackingDebuff(HackerType Type)
    {
        if (!this.GetIsHackingDebuffActive(Type))
            return 0;
        int expiresAt = this.HackingExpirationGameSecondsByType.GetItemForKey(Type);
        if (expiresAt < 0)
            return -1;
        return expiresAt - Game.Instance.GameSecond;
    }
    #endregion

    #region Per-second strength tallies
    // The Next values are summed during a second and copied to the Last values when it ends.
    public FInt LastHumanMilitaryStrengthSim = Mat.Zero;
    public FInt NextHumanMilitaryStrengthSim = Mat.Zero;
    public FInt LastAIMilitaryStrengthSim = Mat.Zero;
    public FInt NextAIMilitaryStrengthSim = Mat.Zero;
    public FInt LastAINonTransportedMilitaryStrengthSim = Mat.Zero;
    public FInt NextAINonTransportedMilitaryStrengthSim = Mat.Zero;
    public FInt LastAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = Mat.Zero;
    public FInt NextAIMilitaryStrengthForPurposesOfHumanFriendlyMinorFactionSim = Mat.Zero;
    public FInt LastThreatShipsStrengthSim = Mat.Zero;
    public FInt NextThreatShipsStrengthSim = Mat.Zero;
    public FInt LastWaitingAIThreatSim = Mat.Zero;
    public FInt NextWaitingAIThreatSim = Mat.Zero;
    public FInt AttackingShipsStrengthSim = Mat.Zero;
    public int AttackingShipsCountSim;
    public int ThreatShipsCountSim;
    public int FindCount;
    public int TransportFindCount;
    #endregion

    #region Scratch values for searches and sorts
    public int WorkingInt;
    public int WorkingGridX;
    public int WorkingGridY;
    public int WorkingReinforcePriority;
    public int WorkingDistanceFromTargetPlanet;
    public int DistanceFromFirstPlanet;
    /// <summary>Hops from the planet last measured from.</summary>
    public int DistanceFromOtherPlanet;
    public bool HasFriendlyPathToOtherPlanet;
    #endregion

    #region Local display state (never simulated)
    public bool IsFindSelected;
    public bool ShowGalaxyTextAbove;
    public bool IsFiredOnDrawSkip;
    private Counter firedOnCounter;
    public float RotationSpeed;
    public float PlanetRotationDegreesNonSim;
    public float GalaxyRotationDegreesNonSim;
    public int WhiteoutAmount;
    /// <summary>Whether this process remembers a view of this planet from an earlier visit.</summary>
    public bool HasLastLocalPlayerPositionsNonSim { get { return Game.Instance.LastViewByPlanetNonSim.ContainsKey(this); } }
    public int LastSummaryGenerationSecond = -1;
    public int LocalPlayerLastFiredOnNonSim = -1;
    public int LastLocalPlayerCommandHitNonSim = -1;
    public int LocalPlayerLastInstaKilledNonSim = -1;
    public ForegroundObjectType LocalPlayerLastInstaKilledByTypeNonSim = ForegroundObjectType.None;
    public int LocalPlayerLastAutoSpawnedNonSim = -1;
    public ForegroundObjectType LocalPlayerLastAutoSpawnTypeNonSim = ForegroundObjectType.None;
    public int LocalPlayerLastAutoSpawnHowFarOverThreshold = -1;
    public Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> IntelSummaryTopIndex;
    public List<ForegroundObjectAnimatorDisplay> IntelSummaryTopList;
    public Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> IntelSummaryBottomIndex;
    public List<ForegroundObjectAnimatorDisplay> IntelSummaryBottomList;
    #endregion

    #region Construction
    public Planet(int PlanetNumber, int GalaxyX, int GalaxyY, PlanetType Type, int ImageTypeAddendum, bool DoFullInit)
    {
        this.PlanetNumber = PlanetNumber;
        this.Type = Type;
        this.ImageTypeAddendum = ImageTypeAddendum;
        this.GalaxyLocationOriginalCenter = ZenmevelPoint.Create(GalaxyX, GalaxyY);
        this.DisplayOnly_EffectiveGalaxyLocationCenter = this.GalaxyLocationOriginalCenter;
        this.DisplayOnly_AlternateGalaxyLayoutLocationCenters = new ZenmevelPoint[DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS];
        for (int i = 0; i < this.DisplayOnly_AlternateGalaxyLayoutLocationCenters.Length; i++)
            this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] = this.GalaxyLocationOriginalCenter;

        this.LinkedPlanets = new List<Planet>();
        this.LinkedPlanetIds = new List<int>();
        this.Flares = new List<Flare>();
        this.InboundWaves = new List<InboundWave>();
        this.ClickablePresenceAlertLocaValues = new List<string>();
        this.NonClickablePresenceAlertLocaValues = new List<string>();
        this.AIBonusTypesTiedToThisPlanet = new List<ShipType>();
        this.AvailableBonusTypes = new List<ShipType>();
        this.PreviouslyPerformedHackingTypes = new List<HackerType>();
        this.ActivePlayerHackingTypes = new List<HackerType>();
        this.IntelSummaryTopIndex = new Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay>();
        this.IntelSummaryTopList = new List<ForegroundObjectAnimatorDisplay>();
        this.IntelSummaryBottomIndex = new Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay>();
        this.IntelSummaryBottomList = new List<ForegroundObjectAnimatorDisplay>();
        // Same flicker rate as the alternate building colour: on for one third of a second.
        this.firedOnCounter = new Counter(3, 0, 2, false, true);

        int playerCount = Game.Instance.players.Length;
        this.LastKnownControllingPlayers = NewFilledArray(playerCount, -1);
        this.PlanetPriorities = NewFilledArray(playerCount, -1);
        this.PlanetPriorityLastSetBy = NewFilledArray(playerCount, -1);
        this.playerIncomingWaveCount = new int[playerCount];
        this.GameSecondOfLastViolentUnitDeathByControllingPlayer = NewFilledArray(playerCount, -1);
        this.RemainingBonusShipTypeUnlocksByPlayer = new int[8];

        this.TeamUnits = new PlanetUnitRollup[2];
        for (int i = 0; i < this.TeamUnits.Length; i++)
            this.TeamUnits[i] = new PlanetUnitRollup(i, this);
        this.PlayerUnits = new PlanetUnitHumanRollup[playerCount];
        for (int i = 0; i < this.PlayerUnits.Length; i++)
            this.PlayerUnits[i] = new PlanetUnitHumanRollup(this, i);

        this.FgPlayerUnits = new List<ForegroundObject>();
        this.FgColdStorageUnits = new List<ForegroundObject>();
        this.FgColdStorageDangerousUnits = new List<ForegroundObject>();
        this.FgColdStorageExtendedMobileMilitary = new List<ForegroundObject>();
        this.FgMetalHarvesters = new List<ForegroundObject>();
        this.FgMetalProducers = new List<ForegroundObject>();
        this.FgOtherResources = new List<ForegroundObject>();
        this.FgHarvesters = new List<ForegroundObject>();
        this.FgEnergyProducers = new List<ForegroundObject>();
        this.FgMatterConverters = new List<ForegroundObject>();
        this.FgEnergyCollectors = new List<ForegroundObject>();
        this.FgPlanetaryCloakers = new List<ForegroundObject>();
        this.FgWarpGates = new List<ForegroundObject>();
        this.FgWarpGatesWave = new List<ForegroundObject>();
        this.FgWarpGatesReinforce = new List<ForegroundObject>();
        this.FgAlarms = new List<ForegroundObject>();
        this.FgNonWormholeNonSpecialForcesGuardPosts = new List<ForegroundObject>();
        this.FgMiningGolems = new List<ForegroundObject>();
        this.FgRebellingColonies = new List<ForegroundObject>();
        this.FgTraders = new List<ForegroundObject>();
        this.FgDevourers = new List<ForegroundObject>();
        this.FgEventFlareCreators = new List<ForegroundObject>();
        this.FgWarpJammers = new List<ForegroundObject>();
        this.FgGravityDrills = new List<ForegroundObject>();
        this.CommandPosts = new List<ForegroundObject>();
        this.FgCapturablesBad = new List<ForegroundObject>();
        this.FgCapturablesGood = new List<ForegroundObject>();
        this.FgFoldouts = new List<ForegroundObject>();
        this.FgAIWormholes = new List<ForegroundObject>();
        this.FgAICommandShieldingGuardPosts = new List<ForegroundObject>();
        this.FgAIBarracks = new List<ForegroundObject>();
        this.FgExperienceGainingUnits = new List<ForegroundObject>();
        this.FgPerPlanetShipCapUnits = new List<ForegroundObject>();
        this.FgBugsForBugsprayPurposesUnits = new List<ForegroundObject>();
        this.FgAITachyonJammers = new List<ForegroundObject>();
        this.FgAITractorJammers = new List<ForegroundObject>();
        this.FgAIGravityJammers = new List<ForegroundObject>();
        this.FgAIForcefieldJammers = new List<ForegroundObject>();
        this.FgAISupplyJammers = new List<ForegroundObject>();
        this.FgShowdownDevices = new List<ForegroundObject>();
        this.FgDesignBackupServers = new List<ForegroundObject>();
        this.FgCanBeSabotagedUnits = new List<ForegroundObject>();
        this.FgNomadBeacons = new List<ForegroundObject>();
        this.FgWarpRelays = new List<ForegroundObject>();
        this.FgExodianBlades = new List<ForegroundObject>();
        this.FgSpireHubs = new List<ForegroundObject>();
        this.FgOther = new List<OtherObject>();
        this.FgOtherMoving = new List<OtherObject>();
        this.FgOtherShotsExplosions = new List<OtherObject>();
        this.FgEnergyCapsules = new List<OtherObject>();
        this.FgWormholes = new List<OtherObject>();
        this.FgResources = new List<OtherObject>();
        // Every unit here is either active or in cold storage, so these two lists hold each unit
        // exactly once.
        this.AllUnitLists = new List<ForegroundObject>[] { this.FgPlayerUnits, this.FgColdStorageUnits };

        if (DoFullInit)
            this.InitializeDependentVariables();
    }

    private static int[] NewFilledArray(int Length, int Value)
    {
        int[] result = new int[Length];
        for (int i = 0; i < Length; i++)
            result[i] = Value;
        return result;
    }

    /// <summary>
    /// Rebuilds what follows from the saved fields: display angles and speeds, the galaxy-map body
    /// image and the positions of layouts that were never set. Called after creation and after load.
    /// </summary>
    public void InitializeDependentVariables()
    {
        this.DisplayOnly_EffectiveGalaxyLocationCenter = this.GalaxyLocationOriginalCenter;
        for (int i = 0; i < this.DisplayOnly_AlternateGalaxyLayoutLocationCenters.Length; i++)
        {
            if (this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] == Mat.ZeroPoint)
                this.DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] = this.GalaxyLocationOriginalCenter;
        }

        // Display only, so the non-sim random source keeps the simulation in step between players.
        this.RotationSpeed = Configuration.NonSimRandom.Next(5, 21) / 10f;
        if (this.Type == PlanetType.BlackHole)
            this.GalaxyRotationDegreesNonSim = Configuration.NonSimRandom.Next(0, 360);

        if (this.IsObstacle && !Game.IsUILess)
            this.Image = Game.Instance.GetGameImage("GalaxyView/" + this.Type + "/" + Math.Max(1, this.ImageTypeAddendum), TextureWrapMode.Clamp);
        else
            this.Image = null;
    }

    /// <summary>
    /// Builds a name of two or three syllables from PlanetNameSyllables, skipping names that hold
    /// a word of BadNameList or that another planet already has.
    /// </summary>
    public void SetRandomName(MersenneTwister Rand, bool UseOldRandom)
    {
        string newName = null;
        // The try limit only guards against a galaxy so large that the syllables run out.
        for (int attempt = 0; attempt < 100; attempt++)
        {
            int syllableCount = Rand.NextNewOrOld(2, 4, UseOldRandom);
            string candidate = "";
            for (int i = 0; i < syllableCount; i++)
                candidate += PlanetNameSyllables[Rand.NextNewOrOld(0, PlanetNameSyllables.Length, UseOldRandom)];
            candidate = char.ToUpperInvariant(candidate[0]) + candidate.Substring(1);
            newName = candidate;
            if (!GetIsAcceptableRandomName(candidate))
                continue;
            break;
        }
        this.Name = newName;
    }

    private bool GetIsAcceptableRandomName(string Candidate)
    {
        string lower = Candidate.ToLowerInvariant();
        for (int i = 0; i < BadNameList.Length; i++)
        {
            if (lower.Contains(BadNameList[i]))
                return false;
        }
        foreach (Planet other in Game.Instance.planets)
        {
            if (other != this && other.name == Candidate)
                return false;
        }
        return true;
    }
    #endregion

    #region Unit queries
    /// <summary>Adds every unit here, active or in cold storage, that Matches accepts.</summary>
    public void AddMatchingShipsToList(List<ForegroundObject> List, ForegroundObjectEvaluatorDelegate Matches)
    {
        for (int l = 0; l < this.AllUnitLists.Length; l++)
        {
            List<ForegroundObject> units = this.AllUnitLists[l];
            for (int i = 0; i < units.Count; i++)
            {
                if (Matches(units[i]))
                    List.Add(units[i]);
            }
        }
    }

    public bool GetHasAnyShipsMatching(ForegroundObjectEvaluatorDelegate Matches)
    {
        for (int l = 0; l < this.AllUnitLists.Length; l++)
        {
            List<ForegroundObject> units = this.AllUnitLists[l];
            for (int i = 0; i < units.Count; i++)
            {
                if (Matches(units[i]))
                    return true;
            }
        }
        return false;
    }

    /// <summary>First active unit of the type, or null.</summary>
    public ForegroundObject GetFirstShipOfType(ForegroundObjectType FGType)
    {
        for (int i = 0; i < this.FgPlayerUnits.Count; i++)
        {
            ForegroundObject fg = this.FgPlayerUnits[i];
            if (fg.UnitData.Immutable.Type == FGType && !fg.ToBeRemoved)
                return fg;
        }
        return null;
    }

    /// <summary>Counts every active and cold-storage unit of the ship types, whoever owns it.</summary>
    public int GetCountOfShipTypes(params ShipType[] ShipTypes)
    {
        return this.GetCountOfShipTypes(true, true, true, true, -1, ShipTypes);
    }

    /// <summary>
    /// The ship-type counterpart of GetCountOfTypes, with the same side filters and the same -1
    /// meaning of doNotShowEnemiesIfMobileOrCreatedAfterSecond; cold storage is counted only when
    /// IncludeColdStorage is set.
    /// </summary>
    public int GetCountOfShipTypes(bool IncludeAIShips, bool IncludeMyShips, bool IncludeAllyShips, bool IncludeColdStorage, int doNotShowEnemiesIfMobileOrCreatedAfterSecond, params ShipType[] ShipTypes)
    {
        int count = 0;
        int mylocalPlayer = Game.Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
        for (int l = 0; l < this.AllUnitLists.Length; l++)
        {
            List<ForegroundObject> units = this.AllUnitLists[l];
            if (units == this.FgColdStorageUnits && !IncludeColdStorage)
                continue;
            for (int i = 0; i < units.Count; i++)
            {
                ForegroundObject FG = units[i];
                if (IncludeAllyShips == false && FG.UnitData.PlayerNumber != mylocalPlayer && FG.GetIsOnPlayersTeam(mylocalPlayer)) continue;
                if (IncludeMyShips == false && FG.UnitData.PlayerNumber == mylocalPlayer) continue;
                bool isEnemy = FG.GetIsOnPlayersTeam(mylocalPlayer) == false;
                if (IncludeAIShips == false && isEnemy) continue;
                if (doNotShowEnemiesIfMobileOrCreatedAfterSecond >= 0 && isEnemy && (FG.UnitData.Immutable.BaseMoveSpeed > 0 || FG.ExistedSinceGameSecond > doNotShowEnemiesIfMobileOrCreatedAfterSecond)) continue;
                ShipType shipType = FG.UnitData.Immutable.ShipType;
                for (int iType = 0; iType < ShipTypes.Length; iType++)
                {
                    if (shipType == ShipTypes[iType])
                    {
                        count++;
                        break;
                    }
                }
            }
        }
        return count;
    }
    #endregion

    #region Planet-wide effects
    /// <summary>
    /// Wipes the planet. MarkAsDestroyed leaves a dead husk (no rotation, supply or knowledge);
    /// KillUnits kills every active unit except capturables, which IncludeCapturables adds;
    /// RemoveResources removes deposits and energy capsules; ShowNuclearFlash whites out the view;
    /// IncludeColdStorage also kills units in cold storage; RemoveFromGame cuts all wormhole links
    /// and takes the planet off the map.
    /// </summary>
    public void DestroyPlanet(bool MarkAsDestroyed, bool KillUnits, bool IncludeCapturables, bool RemoveResources, bool ShowNuclearFlash, bool IncludeColdStorage = false, bool RemoveFromGame = false)
    {
        if (this.IsObstacle)
            return;
        if (ShowNuclearFlash)
            this.WhiteoutAmount = 255;
        if (MarkAsDestroyed)
            this.IsDestroyed = true;

        if (KillUnits)
        {
            // Copied, because each death takes the unit out of the planet's lists.
            List<ForegroundObject> victims = new List<ForegroundObject>(this.FgPlayerUnits);
            if (IncludeColdStorage)
                victims.AddRange(this.FgColdStorageUnits);
            for (int i = 0; i < victims.Count; i++)
            {
                ForegroundObject victim = victims[i];
                if (victim.ToBeRemoved || victim.Health <= 0)
                    continue;
                if (!IncludeCapturables && (this.FgCapturablesGood.Contains(victim) || this.FgCapturablesBad.Contains(victim)))
                    continue;
                victim.SetHealth(0, false, false, false);
                victim.Die(DeathCause.Nuked, null);
            }
        }

        if (RemoveResources)
        {
            List<OtherObject> toRemove = new List<OtherObject>(this.FgResources);
            toRemove.AddRange(this.FgEnergyCapsules);
            for (int i = 0; i < toRemove.Count; i++)
                Game.Instance.RemoveOtherObject(toRemove[i]);
        }

        if (RemoveFromGame)
        {
            this.CancelAllRelatedWormholeOrders();
            this.UnlinkFromWormholeGrid();
            this.IsRemovedFromGame = true;
        }
    }

    /// <summary>An AI home station going up: everything here dies and the planet is left a husk.</summary>
    public void DoNuclearExplosion()
    {
        this.DestroyPlanet(true, true, true, false, true);
    }

    /// <summary>
    /// Paralyzes for Seconds every unit here that is not immune to EMPs, on the sides selected.
    /// </summary>
    public void HitPlanetWithEMP(ForegroundObject Source, int Seconds, bool AffectsHumanTeam = true, bool AffectsAITeam = true)
    {
        for (int i = 0; i < this.FgPlayerUnits.Count; i++)
        {
            ForegroundObject fg = this.FgPlayerUnits[i];
            if (fg == Source || fg.ToBeRemoved || fg.UnitData.Immutable.ImmuneToEMPs)
                continue;
            bool isAISide = fg.UnitData.PlayerNumber >= 8;
            if (isAISide ? !AffectsAITeam : !AffectsHumanTeam)
                continue;
            if (fg.ParalysisSeconds < Seconds)
                fg.ParalysisSeconds = Seconds;
        }
    }

    /// <summary>
    /// Decloaks for Seconds every unit here that tachyon beams can reach and that is not on the
    /// side that benefits: the source's team, or without a source the human team when
    /// BenefitsHumanTeam is set and the AI team when it is not.
    /// </summary>
    public void HitPlanetWithTachyon(ForegroundObject Source, int Seconds, bool BenefitsHumanTeam = true)
    {
        for (int i = 0; i < this.FgPlayerUnits.Count; i++)
        {
            ForegroundObject fg = this.FgPlayerUnits[i];
            if (fg.ToBeRemoved || fg.UnitData.Immutable.IsImmuneToTachyonBeams)
                continue;
            if (Source != null)
            {
                if (fg.GetIsOnPlayersTeam(Source.UnitData.PlayerNumber))
                    continue;
            }
            else if ((fg.UnitData.PlayerNumber < 8) == BenefitsHumanTeam)
                continue;
            if (fg.CloakingNoneSeconds < Seconds)
                fg.CloakingNoneSeconds = Seconds;
        }
    }
    #endregion
}
