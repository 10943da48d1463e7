/*
 * Loads textures by naming convention into the shared image dictionaries, adds planets in strict
 * numeric order, and resets all game state between games. Every image overload funnels into the
 * seven-argument LoadImage, which builds a path under "Images/" (or under an expansion folder) and
 * calls LoadImageInner. On any failure it records the name in imagesNotFoundList and substitutes a
 * placeholder. It stores the result under the requested name in GameImagesClamp or
 * GameImagesRepeat, chosen by wrap mode. ClearEntireGame walks through lobby data, object
 * references, defaults, statistics, players, turn counters and each game-logic subsystem in turn,
 * then forces a garbage collection.
 */
using System;
using System.Collections.Generic;

using ZenmevelDoubles;
using UnityEngine;

public partial class Game {
    #region LOAD IMAGE HELPERS

    /// <summary>
    /// Uses expansion number 0, which keeps the load under the base "Images/" folder.
    /// </summary>
    public void LoadShipIcon(
        string ImageName,
        int SizeWidthHeight)
    {
        LoadShipIcon(ImageName, SizeWidthHeight, 0);
    }

    /// <summary>
    /// Loads the Icon and Border images uncompressed with clamp wrapping. For example, name "X" at
    /// size 64 makes four loads: X/Icon and X/Border at 64, then X/Icon32 and X/Border32 at 32. At
    /// size 32 or below only the first two are loaded.
    /// </summary>
    public void LoadShipIcon(
        string ImageName,
        int SizeWidthHeight,
        int ExpansionNumber)
    {
        LoadImage(
            ImageName + "/Icon",
            SizeWidthHeight,
            ExpansionNumber,
            CompressionType.None,
            TextureWrapMode.Clamp);
        LoadImage(
            ImageName + "/Border",
            SizeWidthHeight,
            ExpansionNumber,
            CompressionType.None,
            TextureWrapMode.Clamp);
        // Any icon larger than 32 pixels also loads a second Icon32/Border32 pair at 32 pixels.
        if (SizeWidthHeight > 32)
        {
            LoadImage(
                ImageName + "/Icon32",
                32,
                ExpansionNumber,
                CompressionType.None,
                TextureWrapMode.Clamp);
            LoadImage(
                ImageName + "/Border32",
                32,
                ExpansionNumber,
                CompressionType.None,
                TextureWrapMode.Clamp);
        }
    }

    /// <summary>
    /// Index 1 gets no number suffix. For "S" with MaxDictionaryIndex 3 this loads S_Dict, S_Dict2
    /// and S_Dict3, and a MaxDictionaryIndex below 1 loads no dictionary images. The color mask
    /// name is appended with no separator, as SColorMask.
    /// </summary>
    private void LoadImageDictionaryList(
        string ImageName,
        int MaxDictionaryIndex,
        int SizeWidthHeight,
        bool LoadColorMask,
        int ExpansionNumber,
        CompressionType CompressionType,
        TextureWrapMode WrapMode)
    {
        for (var I = 1; I <= MaxDictionaryIndex; I++)
            LoadImage(
                ImageName + "_Dict" + (I > 1 ? I.ToString() : ""), SizeWidthHeight, ExpansionNumber, CompressionType,
                WrapMode);
        if (LoadColorMask)
            LoadImage(
                ImageName + "ColorMask",
                SizeWidthHeight,
                ExpansionNumber,
                CompressionType,
                WrapMode);
    }

    public void LoadImageList(
        string ImageName,
        int MinCount,
        int MaxCount,
        int SizeWidthHeight,
        bool LoadColorMask,
        CompressionType CompressionType,
        TextureWrapMode WrapMode)
    {
        LoadImageList(ImageName, MinCount, MaxCount, SizeWidthHeight, LoadColorMask, 0, CompressionType, WrapMode);
    }

    /// <summary>
    /// The loop runs from MinCount to MaxCount inclusive and appends the number straight onto the
    /// name, so "S", 1, 3 loads S1, S2 and S3. If MinCount exceeds MaxCount no numbered image
    /// loads, though the color mask still can.
    /// </summary>
    private void LoadImageList(
        string ImageName,
        int MinCount,
        int MaxCount,
        int SizeWidthHeight,
        bool LoadColorMask,
        int ExpansionNumber,
        CompressionType CompressionType,
        TextureWrapMode WrapMode)
    {
        for (var I = MinCount; I <= MaxCount; I++)
            LoadImage(ImageName + I, SizeWidthHeight, ExpansionNumber, CompressionType, WrapMode);
        if (LoadColorMask)
            LoadImage(
                ImageName + "ColorMask",
                SizeWidthHeight,
                ExpansionNumber,
                CompressionType,
                WrapMode);
    }

    /// <summary>
    /// Defaults the expansion number to 0, which means the base image folder.
    /// </summary>
    public GameImage LoadImage(
        string ImageName,
        int SizeWidthHeight,
        CompressionType CompressionType,
        TextureWrapMode WrapMode)
    {
        return LoadImage(ImageName, SizeWidthHeight, 0, CompressionType, WrapMode);
    }

    public GameImage LoadImage(
        string ImageName,
        int SizeWidthHeight,
        int ExpansionNumber,
        CompressionType CompressionType,
        TextureWrapMode WrapMode)
    {
        // The full overload takes WrapMode before the compression type, so the order of these two
        // arguments is swapped here. The load is neither immediate nor high priority.
        return LoadImage(ImageName, SizeWidthHeight, ExpansionNumber, WrapMode, CompressionType, false, false);
    }

    /// <summary>
    /// Returns a GameImage even when the requested file fails, because the placeholder stands in
    /// for it. An exception escapes only if the placeholder load itself throws.
    /// </summary>
    public GameImage LoadImage(string ImageName,
        int SizeWidthHeight,
        int ExpansionNumber,
        TextureWrapMode WrapMode,
        CompressionType Compression,
        bool LoadImmediately,
        bool IsHighPriorityLoad)
    {
        GameImage toReturn;
        try
        {
            var Path = "Images/" + ImageName;
            // Only a positive expansion number adds the prefix. For example, "A" with expansion 2
            // becomes "Expansions/2/Images/A", while 0 or a negative number stays at "Images/A".
            if (ExpansionNumber > 0) Path = "Expansions/" + ExpansionNumber + "/" + Path;
            toReturn = LoadImageInner(Path, true, Compression, LoadImmediately, IsHighPriorityLoad, WrapMode);
            toReturn.SetDesiredImageSize(SizeWidthHeight);
        }
        catch
        {
            // Any exception from the load or from setting the size lands here. The failed name is
            // logged, and the placeholder is always taken from the base folder, never from an
            // expansion.
            imagesNotFoundList.AppendLine(ImageName);
            toReturn = LoadImageInner(
                "Images/EmptyPink",
                true,
                Compression, LoadImmediately,
                IsHighPriorityLoad,
                WrapMode);
            toReturn.SetDesiredImageSize(SizeWidthHeight);
        }

        // The key is the bare ImageName with no folder or expansion prefix. A later load of the
        // same name, from any expansion, therefore replaces the earlier entry, and a placeholder
        // is stored under the requested name.
        if (WrapMode == TextureWrapMode.Clamp)
            GameImage.GameImagesClamp[ImageName] = toReturn;
        else
            GameImage.GameImagesRepeat[ImageName] = toReturn;

        return toReturn;
    }

    /// <summary>
    /// Unlike LoadImage, this returns null instead of a placeholder and logs nothing to
    /// imagesNotFoundList. The ".png" path is checked as given, so a relative name resolves against
    /// the process's current directory. LoadImageRaw receives the name without any "Images/"
    /// prefix.
    /// </summary>
    public GameImage TryLoadImageFromBase(
        string ImageName,
        int SizeWidthHeight,
        CompressionType CompressionType,
        TextureWrapMode WrapMode)
    {
        try
        {
            var ImagePath = ImageName + ".png";
            if (!System.IO.File.Exists(ImagePath))
                return null;
            var toReturn = LoadImageRaw(ImageName, false, false, CompressionType, WrapMode);
            toReturn.SetDesiredImageSize(SizeWidthHeight);

            if (WrapMode == TextureWrapMode.Clamp)
                GameImage.GameImagesClamp[ImageName] = toReturn;
            else
                GameImage.GameImagesRepeat[ImageName] = toReturn;

            return toReturn;
        }
        catch
        {
            return null;
        }
    }

    #endregion LOAD IMAGE HELPERS

    public Planet AddPlanet(int PlanetNumber, int GalaxyX, int GalaxyY, PlanetType Type, int ImageTypeAddendum)
    {
        // Builds the planet with its final constructor flag set to true and hands it to the
        // list-adding overload.
        var P = new Planet(PlanetNumber, GalaxyX, GalaxyY, Type, ImageTypeAddendum, true);
        return AddPlanet(P);
    }

    public Planet AddPlanet(Planet p)
    {
        // A planet's number must equal its index in the list, so planets must be added as 0, 1, 2
        // and so on. For example, with three planets present only number 3 is accepted. Any other
        // number throws a localized message with both values appended.
        if (p.PlanetNumber != planets.Count) throw new Exception(Language.Current.GetValue("errPlanetCount") + p.PlanetNumber + "," + planets.Count);
        planets.Add(p);
        return p;
    }

    /// <summary>
    /// ResetPlayers clears lobby chat, and together with ResetEverything decides whether players
    /// are reset. ResetEverything also replaces Options and restarts turn and cycle counters. Many
    /// fields are cleared whatever the flags, including planets, selections, timing values and
    /// statistics.
    /// </summary>
    public void ClearEntireGame(bool ResetPlayers, bool ResetEverything)
    {
        // Runs before any planet data below is cleared.
        MapUntangling.StopUntanglingMap();

        #region CLEAR LOBBY DATA

        if (ResetPlayers)
            if (LobbyPlayer.Instance != null)
            {
                if (LobbyPlayer.Instance.ChatMessages != null)
                {
                    // The chat history is left holding a single localized welcome line.
                    LobbyPlayer.Instance.ChatMessages.Clear();
                    LobbyPlayer.Instance.ChatMessages.Add(Language.Current.GetValue("WelcomeLobby"));
                }

                if (LobbyPlayer.Instance.chatTextBox != null)
                    LobbyPlayer.Instance.chatTextBox.SetText("");
            }

        #endregion

        incomingWaveInfo.Clear();
        VoiceCommands.ResetAIVoiceHistory();
        // Each planet clears its own references while the list still holds it; the list itself is
        // emptied further down.
        for (var I = 0; I < planets.Count; I++) planets[I].ClearAllReferencesToTheHeap();

        ForegroundObject.tempStatic_SplashDamageForcefieldList.Clear();
        ForegroundObject.tempStatic_SplashDamageTargetList.Clear();
        ForegroundObject.temp_EligibleSpawnTargets.Clear();
        buildingObject = null;
        objectWithCursorOver = null;
        selectedObjs.Clear();
        workingForegoundObjects.Clear();
        UnitRelativeObjectsToRemove.Clear();

        #region CLEAR BUTTON DATA

        // Every button in every row loses its Tag, so no button keeps an object from the ended
        // game.
        foreach (GameButton[] Row in Instance.ButtonRows)
            foreach (GameButton button in Row)
                button.Tag = null;

        #endregion CLEAR BUTTON DATA

        FarZoomIconCombination.ClearAll();

        // The reusable object array is nulled here and again near the end, after the subsystem
        // resets; only the second pass also zeroes its counters.
        for (var I = 0; I < DatabaseContent.ReusableObjects.Length; I++) DatabaseContent.ReusableObjects[I] = null;

        #region FILL MAIN GALAXY IMAGE

        Starfield.CurrentGalaxyFlavorImages.Clear();

        #endregion FILL MAIN GALAXY IMAGE

        #region SET STUFF TO DEFAULTS

        CurrentTutorial = null;
        GameSpeed = 0;
        ServerNextGameSpeedOffset = 0;
        AddedNetworkCycles = 0;
        WaitingOnNextTurn = false;
        DisconnectedFromServer = false;
        ConsecutiveTurnCount = 0;
        GlobalLastFGObjectNumber = 0;
        LastAICommandNonSim = 0;
        planets.Clear();
        LegacyJournalEntries.Clear();
        JournalEntries.Clear();
        globalFgObjectsInternal.Clear();
        galaxyWideUnitTypeCountsForSpecialTypesOnly.Clear();
        GlobalShipCount = 0;
        HighestPlanetIndexAISyncReachedLastTime = -1; //-1 means never
        HighestFGObjectIndexAISyncReachedLastTime = -1; //-1 means never
        HostOnly_PlayerNumberWithLowestScore = 0;
        HostOnly_PlayerNumberWithHighestScore = 0; //used for catch-up mechanics
        InboundWaves.Clear();
        TotalHackingSuspicion = 0;
        ServerCommands.Clear();
        // Clearing the current planet goes through the setter rather than a field write.
        SetCurrentPlanet(null, false);
        NextTurns.Clear();
        CurrentAISyncCycleNonSim = 1;
        MaxProcessCycleMS = 0;
        MaxRenderMS = 0;
        MaxRenderTime = DateTime.Now;
        MaxProcessCycleTime = DateTime.Now;
        MaxTurnFullMS = 0;
        MaxTurnPartMS = 0;
        LastCommandMS = 0;
        MaxCommandMS = 0;
        GameRandomSim = null;
        lastPlanetPaths = null;
        HoverPlanetPathNonSim.Clear();
        LastPlanetPathsGameSecond = 0;
        LastBarracksGameSecondSim = 0;
        LastBarracksPlanetIndexSim = -1;
        LastResourceGameSecondSim = 0;
        LastWaveInfoGameSecond = 0;
        LastLocalPlayerHomeHitNonSim = -1;
        OverallShipCap = 196;
        // Options is replaced only on a full reset. The cycles-per-turn value set later is read
        // from Instance.Options.
        if (ResetEverything) Options = new CurrentOptions();
        LastCurrentPlanetShipTypesGameSecond = 0;
        LastScoreGameSecond = -1;
        HasToggledCombatStyle = false;
        missingTurnCount = 0;
        // The popup list is touched only when a UI exists.
        if (!IsUILess) PopupListbox.ClearItems();
        MiniMapDisplay = MiniMapDisplayMode.Normal;
        Circle.UseAltColorForBuilding = false;

        #endregion SET STUFF TO DEFAULTS


        removingFG.Clear();
        NumberOtherMovingObjects = 0;
        IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer = -1;
        PlanetCurrentlyBeingDragged = null;
        InGameStatsWindow.Instance.HasViewedObjectives = false;
        PlanetarySummaryWindow.Instance.HasHadMouseoverEvent = false;
        NumberOtherMovingObjects = 0;
        NumberAIGuardingShips = 0;
        NumberAISpecialForcesShips = 0;
        NumberAIColdStorageShips = 0;
        NumberOutstandingCollisions = 0;
        NumberAIFreeShips = 0;
        NumberAIAstroTrains = 0;
        NumberAIAstroTrainsMoving = 0;

        #region CLEAR STATS

        PlayerTotalPlanetCountSim = 0;
        EnemyAttackingPlanetCountSim = 0;
        EnemyAttackingCountSim = 0;
        EnemyAttackingStrengthSim = Mat.Zero;
        EnemyThreateningCountSim = 0;
        EnemyThreateningStrengthSim = Mat.Zero;
        EnemyMassiveThreateningCountSim = 0;
        EnemyMassiveThreateningStrengthSim = Mat.Zero;
        EnemySwallowedCountSim = 0;
        EnemySwallowedHealthSim = 0;
        EnemySwallowedMaxHealthSim = 0;
        LastAIProtectingCoreAIGuardPostsSim.Clear();
        NextAIProtectingCoreAIGuardPostsSim.Clear();
        PlayerMilitaryStrengthSim = Mat.Zero;
        EnemyWaveCountSim = 0;
        PutIntoColdStorageCycle = 0;
        HasHadDesync = false;

        #endregion CLEAR STATS

        #region CLEAR GAME DATA

        // While a unit relative chart is being exported, the game clock and command counters keep
        // their values. NextTurns was already cleared above in either case.
        if (!Instance.IsExportingUnitRelativeChart)
        {
            GameSecond = 0;
            NonSimRealSecondsElapsedDuringGame = 0;
            LastGameSecondCheckedPerGameSecondEvents = 0;
            IsSimulatingFirstCycleOfThisGameSecond = false;
            IsSimulatingFirstCycleOfGameMinute = false;
            AggregateShipHash = 0;
            NextServerGameSecond = 0;
            GameSecondCycleCountNonSim = 0;

            CommandSentCount = 0;
            AICommandSentCount = 0;
            RedundantCommandCount = 0;
            NextTurns.Clear();
        }

        #endregion CLEAR GAME DATA

        #region CLEAR PLAYERS

        // Every player's ships are reset whatever the flags; the fuller Reset receives
        // ResetEverything so it can choose how deep to go.
        foreach (var P in players)
            P.ResetShips();
        if (ResetPlayers || ResetEverything)
            foreach (var P in players)
                P.Reset(ResetEverything);

        #endregion CLEAR PLAYERS

        #region CLEAR CYCLE/TURN DATA

        // The turn starts at 1 while the processing turn and cycle restart at 0. The first turn is
        // flagged for full statistics, cold storage and a full run.
        if (ResetEverything)
        {
            Turn = 1;
            ProcessingTurn = 0;
            IsFullStatisticsAndColdStorageTurn = true;
            ProcessCycle = 0;
            CurrentCyclesPerTurn = Instance.Options.Performance.BaseCyclesPerTurn;
            DoFullRunOnCurrentTurn = true;
        }

        #endregion CLEAR CYCLE/TURN DATA

        NumberOfHumanControlledExtractors = 0;
        LastNumberOfHumanControlledExtractors = 0;

        // Each logic subsystem resets its own state only after the core game fields above are back
        // at defaults.
        AggregateTargetting.PerformCleanupForClearEntireGame();
        ZenmevelGUIManager.Instance.ReinitializeForNewGame();
        AutoExploration.ReinitializeForNewGame();
        EventAttackLogic.Instance.PerformClearEntireGameLogic();
        WaveLogic.ReinitializeAtEndOfGame();
        ReinforcementLogic.ReinitializeAtEndOfGame();
        // Every registered minor faction and plot entry runs its own clear logic, in list order.
        for (var I = 0; I < AIMinorFactionData.List.Count; I++)
        {
            AIMinorFactionData Data = AIMinorFactionData.List[I];
            Data.PerformClearEntireGameLogic();
        }

        for (var I = 0; I < AIPlotData.List.Count; I++)
        {
            AIPlotData Data = AIPlotData.List[I];
            Data.PerformClearEntireGameLogic();
        }

        HackingLogic.Instance.PerformClearEntireGameLogic();
        SpecialForcesLogic.Instance.PerformClearEntireGameLogic();
        ThreatFleetLogic.Instance.PerformClearEntireGameLogic();
        StrategicReservesLogic.Instance.PerformClearEntireGameLogic();
        OffroadScenarioLogic.Instance.PerformClearEntireGameLogic();
        CounterChampionDirtyTricksLogic.Instance.PerformClearEntireGameLogic();
        SpecialLogic_CoreGameShenanigans.Instance.PerformClearEntireGameLogic();
        PerformanceThrottling.Initialize();
        ReinitializeRawIndicesPostFullSync();
        AILoop.Instance.IsAIRunning = false;

        #region reusable reference data cleanup

        // The reuse counters are zeroed with the array before UpdateDoAllSteps runs.
        for (var I = 0; I < DatabaseContent.ReusableObjects.Length; I++) DatabaseContent.ReusableObjects[I] = null;
        DatabaseContent.NewReusableObjects = 0;
        DatabaseContent.ReusedObjects = 0;

        DatabaseContent.UpdateDoAllSteps();

        #endregion reusable reference data cleanup

        ForegroundUnitType.ClearAllRememberedAttackPowers();

        // Forces a collection once all the references above have been dropped.
        GC.Collect();
    }

    /// <summary>
    /// Forwards to the fuller overload with three extra flags set to false and a null argument, and
    /// discards its out value.
    /// </summary>
    public ForegroundObject AddFgObject(
        int FGObjectNumber,
        int X,
        int Y,
        Planet Planet,
        ForegroundObjectType Type,
        int PlayerNumber,
        bool OffsetFromPlanetAreaCenter,
        bool IsPlayerBuying,
        bool PlaySound,
        bool ScheduleCollisionDetection,
        bool SkipCollisionDetection,
        bool IgnoreCaps,
        bool IgnoreDisabled,
        ActionStatus AStatus,
        ForegroundObject OverrideParentShipForModule,
        int OverrideSlotIndexForModule,
        bool CancelIfCollides)
    {
        return AddFgObject(
            FGObjectNumber,
            X,
            Y,
            Planet,
            Type,
            PlayerNumber,
            OffsetFromPlanetAreaCenter,
            IsPlayerBuying,
            PlaySound,
            ScheduleCollisionDetection,
            SkipCollisionDetection,
            IgnoreCaps,
            IgnoreDisabled,
            AStatus,
            OverrideParentShipForModule,
            OverrideSlotIndexForModule,
            CancelIfCollides, false, false, false,
            null, out _);
    }
}
