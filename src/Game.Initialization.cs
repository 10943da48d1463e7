/*
 * Runs parts of the game's per-turn simulation and its one-time startup on the partial Game class.
 * RunOther moves the ships, shots and resources in each planet's lists. CalculatePlanetsSupply
 * first calls FindDistancesFromHumanPlanetsSim to number every planet by hops, then sets each
 * team's supply and the AI threat data from those numbers. InitializeGame starts a multi-stage
 * process whose numbered steps ContinueInitializeGame runs one per call, returning true while
 * steps remain. Step 4 calls GameForm_Load, SetScreenResolution and IsValidLicenseKey.
 * GameForm_Load in turn loads data tables, music lists, players and button rows.
 */
using Lidgren.Network;
using System;
using System.Collections.Generic;
using System.IO;
using Steamworks;
using System.Linq;
using UnityEngine;

public partial class Game
{
    /// <summary>
    /// Makes two passes over the planet. Pass 0 moves the objects in FgOtherMoving, and pass 1
    /// moves those in FgOtherShotsExplosions and then FgResources. Objects flagged ToBeRemoved are
    /// only collected into removingOther, so these lists are not changed while they are being
    /// walked. The isFullMoveTurnOther argument is not read here.
    /// </summary>
    public void RunOther(Planet planet, bool isFullMoveTurnOther)
    {
        List<OtherObject> currentOtherList = planet.FgOtherMoving;
        // The fixed bound of 2 means the default case that returns is never reached.
        for (int i = 0; i < 2; i++)
        {
            switch (i)
            {
                //We do movement first, then handle weapons 
                case 0: //-Other Movement
                    currentOtherList = planet.FgOtherMoving;
                    break;
                case 1: //-Other Shot Logic
                    currentOtherList = planet.FgOtherShotsExplosions;
                    break;
                default:
                    return;
            }
            // The statistics count covers only the list for the current pass, so resources are not
            // counted.
            if (this.IsFullStatisticsAndColdStorageTurn)
                this.NumberOtherMovingObjects += currentOtherList.Count;
            OtherObject o;
            // When DoFullRunOnCurrentTurn is false the counting above still happens, but no object
            // moves.
            if (this.DoFullRunOnCurrentTurn)
                for (int k = 0; k < currentOtherList.Count; k++)
                {
                    o = currentOtherList[k];
                    o.MoveOther(false);
                    if (o.ToBeRemoved)
                        this.removingOther.Add(o);
                }
            // Resources are moved only once, on the second pass, so they move after shots and
            // explosions.
            currentOtherList = planet.FgResources;
            if (this.DoFullRunOnCurrentTurn && i == 1)
                for (int k = 0; k < currentOtherList.Count; k++)
                {
                    o = currentOtherList[k];
                    o.MoveOther(false);
                    if (o.ToBeRemoved)
                        this.removingOther.Add(o);
                }
        }
    }

    /// <summary>
    /// Recomputes, for every planet and every team present on it, whether that team has supply
    /// there. For AI teams it also sums allied and enemy human strength, flags deep strikes and
    /// records which player hacking types are active. It depends on the hop distances that the
    /// first call sets, so that call has to come first.
    /// </summary>
    public void CalculatePlanetsSupply()
    {
        // The call includes neutral planets as sources, applies no friendliness filter and needs
        // no visibility. Each planet ends up with its hop count from the nearest neutral or
        // non-AI-held planet, or -1 if it cannot be reached.
        FindDistancesFromHumanPlanetsSim(true, 8, false, false);
        Planet p;
        PlanetUnitRollup rollup;
        Planet otherP;
        for (int pIndex = 0; pIndex < this.planets.Count; pIndex++)
        {
            p = this.planets[pIndex];
            // With fog of war turned off, every planet counts as scouted on every recalculation.
            if (this.Options.FowType == FogOfWarType.None)
                p.LastScoutedGameSecond = Instance.GameSecond;
            // Both the deep strike flag and the hacking set are rebuilt from scratch on each call.
            // A value from the last call never survives once its cause is gone.
            p.IsAIAwareOfPlayerDeepStrike = false;
            p.ActivePlayerHackingTypes.Clear();
            // Team slots with no rollup are skipped, so only teams that have a rollup on the
            // planet get values.
            for (int t = 0; t < p.TeamUnits.Length; t++)
            {
                rollup = p.TeamUnits[t];
                if (rollup == null)
                    continue;
                // The first matching rule wins. Exporting the unit chart always grants supply. A
                // destroyed planet or any enemy supply interferer removes it. AI supply jammers
                // remove it only for teams that are not AI. Otherwise supply depends on who
                // controls the planet or its neighbours.
                if (IsExportingUnitRelativeChart)
                {
                    rollup.PlanetHasSupply = true;
                }
                else if ( p.IsDestroyed || rollup.EnemySupplyInterferers.Count > 0)
                {
                    rollup.PlanetHasSupply = false;
                }
                else if (p.FgAISupplyJammers.Count > 0 && !rollup.IsAITeam)
                {
                    rollup.PlanetHasSupply = false;
                }
                else
                {
                    // Passing true lets PlayerToTeam return the team for the controlling player,
                    // which is then compared with this rollup's team.
                    rollup.PlanetHasSupply = rollup.BasicTeamNumber == Player.PlayerToTeam(p.ControllingPlayer,true);
                    if (!rollup.PlanetHasSupply)
                    {
                        // A team that does not hold this planet still has supply if it holds any
                        // linked planet that is not destroyed. For example, if the team holds only
                        // the neighbour B, then planet A gets supply through B.
                        for (int sp = 0; sp < p.LinkedPlanets.Count; sp++)
                        {
                            otherP = p.LinkedPlanets[sp];
                            if (otherP.IsDestroyed)
                                continue;
                            if (rollup.BasicTeamNumber == Player.PlayerToTeam(otherP.ControllingPlayer,true))
                            {
                                rollup.PlanetHasSupply = true;
                                break;
                            }
                        }
                    }
                }

                // The strength sums are reset on every call. They stay zero unless enemy human
                // military units are present, which avoids summing when there is nothing to
                // compare against.
                if (rollup.IsAITeam)
                {
                    rollup.AIAlliedStrength = Mat.Zero;
                    rollup.AIEnemyHumanStrength = Mat.Zero;
                    if (rollup.EnemyHumanMilitaryUnits.Count > 0)
                    {
                        for (int i = 0; i < rollup.AlliedUnits.Count; i++)
                            rollup.AIAlliedStrength += rollup.AlliedUnits[i].GetCurrentStrength(true);
                        for (int i = 0; i < rollup.EnemyHumanMilitaryUnits.Count; i++)
                            rollup.AIEnemyHumanStrength += rollup.EnemyHumanMilitaryUnits[i].GetCurrentStrength(true);
                    }
                    // The doubled value is derived once here, so that later readers do not each
                    // add it themselves.
                    rollup.AIAlliedStrength2X = rollup.AIAlliedStrength + rollup.AIAlliedStrength;
                    // A planet more than 4 hops from the nearest source planet of the distance
                    // pass counts as a deep strike when human military units are there. The LazyAI
                    // modifier and nomad planets turn this off. Planets that cannot be reached
                    // have distance -1, so they never qualify.
                    if (p.DistanceFromOtherPlanet > 4 && rollup.EnemyHumanMilitaryUnits.Count > 0
                        && !Instance.Options.AIMods[(int)AIModifier.LazyAI]
                        && !p.IsNomad)
                        p.IsAIAwareOfPlayerDeepStrike = true;

                    //If it is an AI planet with human saboteurs on it...
                    if (rollup.EnemyHumanSaboteurs.Count > 0 && Player.AreSameTeam(p.ControllingPlayer, (int)PlayerEnum.S0_HumanPlayer))
                    {
                        ForegroundObject humanSaboteur;
                        for (int saboteurIndex = 0; saboteurIndex < rollup.EnemyHumanSaboteurs.Count; saboteurIndex++)
                        {
                            humanSaboteur = rollup.EnemyHumanSaboteurs[saboteurIndex];
                            // The Contains check means each hacker type is tested at most once per
                            // planet, even when several saboteurs share it. A type is added only
                            // when GetIsHackerActive confirms it for this planet and saboteur.
                            if (p.ActivePlayerHackingTypes.Contains(humanSaboteur.UnitData.Immutable.HackerType))
                                continue;
                            if (humanSaboteur.UnitData.Immutable.HackerType.GetIsHackerActive(
                                    p, humanSaboteur))
                            {
                                p.ActivePlayerHackingTypes.Add(humanSaboteur.UnitData.Immutable.HackerType);
                            }
                        }
                    }
                }
            }
        }
    }



    /// <summary>
    /// Assigns each planet a hop count, DistanceFromOtherPlanet, by breadth-first search in rings
    /// from seed planets at distance 0. The first pass spreads only through planets that pass the
    /// visibility and friendliness filters and marks them with HasFriendlyPathToOtherPlanet. The
    /// second pass fills in the planets still at -1 with no friendliness filter, and it keeps the
    /// counts from the first pass.
    /// </summary>
    public void FindDistancesFromHumanPlanetsSim(bool IncludeNeutral, int PlayerToCheckFriendlinessFor, bool PreferFriendliness, bool RequireVisibility)
    {
        if (RequireVisibility && PlayerToCheckFriendlinessFor >= 8)
            //if we're checking as if it's the neutral AI, then despite
            //the fact that the AI has many handicaps, having full-scale
            //galaxy vision isn't going to be one of them!  Doing the
            //check here for safety first.
            RequireVisibility = false;

        // Seeds are neutral planets (ControllingPlayer below zero) when IncludeNeutral is set, and
        // planets whose orbital command station belongs to a player that is not AI. Every other
        // planet starts at -1.
        List<Planet> ps = Instance.planets;
        Planet p;
        for (int pI = 0; pI < ps.Count; pI++)
        {//intialize
            p = ps[pI];
            if (p.IsOffroad)
            {
                p.HasFriendlyPathToOtherPlanet = false;
                p.DistanceFromOtherPlanet = -1;
            }
            if ((IncludeNeutral && p.ControllingPlayer < 0) ||
                (p.OrbitalCommandStation != null &&
                    p.OrbitalCommandStation.UnitData.Player.Type != PlayerType.AI))
            {
                p.DistanceFromOtherPlanet = 0;
                p.HasFriendlyPathToOtherPlanet = true;
            }
            else
                p.DistanceFromOtherPlanet = -1;
            p.HasFriendlyPathToOtherPlanet = false;
        }
        // In each loop, the planets exactly currentI - 1 hops away give distance currentI to their
        // unnumbered neighbours. The loop stops after a ring in which no planet changed.
        int currentI = 0;

        bool isDone = false;
        int maxAlreadyFriendlyIteratLimit = 1;
        while (!isDone)
        {
            currentI++;

            isDone = true;
            foreach (Planet p2 in ps)
            {
                // Obstacle and offroad planets can still receive a distance as someone's
                // neighbour, but they never pass it on.
                if (p2.IsObstacle || p2.IsOffroad)
                    continue;
                if (RequireVisibility && !p2.KnownToHumans())
                    continue;
                else if (PreferFriendliness && p2.ControllingPlayer > 0
                        && !Player.AreSameTeam(p2.ControllingPlayer, PlayerToCheckFriendlinessFor))
                    continue;

                if (p2.DistanceFromOtherPlanet == currentI - 1)
                    foreach (Planet lp in p2.LinkedPlanets)
                    {
                        if (RequireVisibility && !lp.KnownToHumans())
                            continue;
                        else if (PreferFriendliness && lp.ControllingPlayer > 0
                                && !Player.AreSameTeam(lp.ControllingPlayer, PlayerToCheckFriendlinessFor))
                            continue;

                        // Only neighbours still at -1 are set, so the first ring that reaches a
                        // planet fixes its count. For example, if seed A links to B and B links to
                        // C, B gets 1 on loop 1 and C gets 2 on loop 2.
                        if (lp.DistanceFromOtherPlanet < 0)
                        {
                            lp.DistanceFromOtherPlanet = currentI;
                            lp.HasFriendlyPathToOtherPlanet = true;
                            isDone = false;
                        }
                    }
            }
        }

        //Then, after that's all done, find all the rest
        maxAlreadyFriendlyIteratLimit = currentI + 3;
        // The second pass runs at least three loops more than the first pass did. Take the A–B–C
        // example, where the first pass ran 3 loops and the limit is 6. A hostile planet D linked
        // to C, which the first pass skipped, now gets 3 at currentI 3.
        currentI = 0;
        isDone = false;
        while (!isDone || currentI < maxAlreadyFriendlyIteratLimit)
        {
            currentI++;

            isDone = true;
            foreach (Planet p2 in ps)
            {
                if (p2.IsObstacle || p2.IsOffroad)
                    continue;
                if (RequireVisibility && !p2.KnownToHumans())
                    continue;

                // This pass starts again from ring 0 and reuses the counts from the first pass as
                // ring members. It does not touch HasFriendlyPathToOtherPlanet.
                if (p2.DistanceFromOtherPlanet == currentI - 1)
                    foreach (Planet lp in p2.LinkedPlanets)
                    {
                        if (RequireVisibility && !lp.KnownToHumans())
                            continue;
                        if (lp.DistanceFromOtherPlanet < 0)
                        {
                            lp.DistanceFromOtherPlanet = currentI;
                            isDone = false;
                        }
                    }
            }
        }
    }

    /// <summary>
    /// Asks the server to pause the running game, if no pause has been requested since focus was lost.
    /// Tries at most once per second.
    /// </summary>
    public void PeriodicallyPauseIfNotPausedAlready()
    {
        // The request is skipped unless the game is running, no pause has yet been sent since
        // focus was lost, and a pause is not already under way.
        if (Instance.RunStatus == RunStatus.Running && !this.HasIssuedPauseCommandSinceFocusWasLost
            && !this.IsPausing)
        {
            //try it no more than once per second!
            if ((DateTime.Now - this.lastPauseAttempted).TotalSeconds < 1)
                return;
            // The timestamp is updated only when a request goes out. For example, calls 0.4 s and
            // 0.9 s after a send are dropped, and one at 1.2 s may send.
            this.lastPauseAttempted = DateTime.Now;
            //Steps to prevent overlapping 
            this.HasIssuedPauseCommandSinceFocusWasLost = true;
            // The flag is set before sending, so repeated calls stop here until something else
            // clears it.
            NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportPause, "1");
        }
    }

    /// <summary>
    /// Gets the number of homeworlds, excluding the number of obstacle ones...then
    /// subtracts 2, to exclude the AI's.
    /// </summary>
    public int GetOriginalNumberOfHumanHomeworlds()
    {
        // Obstacle planets are skipped before the homeworld test. For example, 4 non-obstacle
        // original homeworlds give 2, and a single one gives 0 after the clamp.
        int count = 0;
        Planet p;
        for (int i = 0; i < this.planets.Count; i++)
        {
            p = this.planets[i];
            if (p.IsObstacle)
                continue;
            if (p.WasOriginallyHomePlanet)
                count += 1;
        }
        count -= 2; //exclude the two AI planets!
        if (count < 0)
            count = 0;
        return count;
    }


    public void InitializeGame()
    {
        // Sets Unity's fixed timestep and its maximum frame delta both to 10 seconds.
        Time.fixedDeltaTime = 10f;
        Time.maximumDeltaTime = 10f;
        // Only the GameInit process starts here. Its steps run later, one per call to
        // ContinueInitializeGame.
        StartMultiStageProcess(MultiStageProcessType.GameInit);
        this.HasStartedInit = true;
    }

    /// <summary>
    /// Allocates MegabytesToAllocate × 1024 separate 1 KB byte arrays, so 300 gives 307,200 arrays,
    /// about 300 MB. It then drops them between two full collections, which makes the runtime
    /// reserve about that much managed memory at once.
    /// </summary>
    public void StretchTheGC(int MegabytesToAllocate)
    {
        System.GC.Collect();
        object[] bytes = new object[1024 * MegabytesToAllocate];
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] = new byte[1024];
        bytes = null;
        System.GC.Collect();
    }

    /// <summary>
    /// Runs one numbered step of GameInit per call. It returns true while the process should come
    /// back for more and false when it is not running GameInit or is finished at step 9. Numbers
    /// without a case, such as 6, do nothing but return true.
    /// </summary>
    private bool ContinueInitializeGame()
    {
        // Guards against being called while another multi-stage process is current.
        if (this.CurrentMultiStageProcess != MultiStageProcessType.GameInit)
            return false;
        switch (this.CurrentMultiStageProcessStep)
        {
            case 0:
                StretchTheGC(300);
                break;
            // The vendor file is optional. Read failures and parse failures are each swallowed in
            // their own try block. Of the lines, the last one starting with "http" becomes
            // VendorURL, and any line starting with "Steamworks" marks the Steam version.
            case 1:
                try
                {
                    string vendorFile = Configuration.GetLocalApplicationDataFolder() + "vendor.dat";
                    if (System.IO.File.Exists(vendorFile))
                        VendorLines = System.IO.File.ReadAllLines(vendorFile);
                }
                catch { }//do nothing -- it's just a courtesy thing for our partnerships
                try //but the lines themselves...
                {
                    if (VendorLines != null)
                    {
                        foreach (string s in VendorLines)
                        {
                            if (s.StartsWith("http"))
                                VendorURL = s;
                            else if (s.StartsWith("Steamworks"))
                                Instance.IsSteamVersion = true;
                        }
                    }
                }
                catch { }//do nothing -- it's just a courtesy thing for our partnerships
                break;
            // Logs how many AudioClip assets are under the InstantSounds resources folder before
            // voice commands are set up.
            case 2:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("audio load: " + UnityEngine.Resources.LoadAll("InstantSounds",
                    typeof(AudioClip)).Length.ToString(), Verbosity.Silent);
                VoiceCommands.Intialize();
                break;
            case 3:
                break;
            case 4:
                // GameForm_Load builds the game state and data tables, and the resolution is
                // applied after it. Any exception here is logged rather than thrown, and the step
                // still completes.
                try
                {
                    ScreenResolutionData.Initialize();
                    Instance.GameForm_Load();
                    SetScreenResolution();
                    // An invalid license key here puts the base game into trial mode.
                    if (!this.IsValidLicenseKey(Instance.GameSettings.LicenseKey))
                        Instance.IsTrialModeBaseGame = true;

                    ForegroundObject.ShipLevelImages = new GameImage[6]; // indexed by mark, 1 to 5; slot 0 stays empty
                    ForegroundObject.ShipLevelImages[1] =
                        Instance.LoadImage("MarkI", false, CompressionType.None, TextureWrapMode.Clamp);
                    ForegroundObject.ShipLevelImages[2] =
                        Instance.LoadImage("MarkII", false, CompressionType.None, TextureWrapMode.Clamp);
                    ForegroundObject.ShipLevelImages[3] =
                        Instance.LoadImage("MarkIII", false, CompressionType.None, TextureWrapMode.Clamp);
                    ForegroundObject.ShipLevelImages[4] =
                        Instance.LoadImage("MarkIV", false, CompressionType.None, TextureWrapMode.Clamp);
                    ForegroundObject.ShipLevelImages[5] =
                        Instance.LoadImage("MarkV", false, CompressionType.None, TextureWrapMode.Clamp);
                }
                catch (System.Exception e)
                {
                    MainCameraLogic.Instance.LogWritten("Load error: " + e.ToString(),
                        e.StackTrace, LogType.Error, e);
                }
                // This is set outside the try block, so the database update in step 5 starts at 1
                // even if loading failed.
                ContinueInitializeGame_DatabaseUpdateStep = 1;
                break;
            case 5:
                //delay this until after the other major deserialization...
                if (ContinueInitializeGame_DatabaseUpdateStep > DatabaseContent.NUMBER_OF_STEPS_IN_UPDATE)
                    return true;

                // Each visit runs a single database update step and then stays on step 5. For
                // example, with NUMBER_OF_STEPS_IN_UPDATE at 3, the visits run Update(1),
                // Update(2), Update(3), and the fourth visit returns true and moves past this
                // step.
                DatabaseContent.Update(ContinueInitializeGame_DatabaseUpdateStep);
                ContinueInitializeGame_DatabaseUpdateStep++;
                this.CurrentMultiStageProcessStep--; //this ensures we do this step again
                break;
            // Loads the shared images that ForegroundObject and Planet keep in static fields. Any
            // exception is suppressed, so a failed load leaves the remaining fields unset for this
            // step.
            case 7:
                try
                {
                    imgMainMenu = Instance.LoadImage("MainMenu", MIN_WIDTH, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

                    Instance.LoadImage("Misc/GUI_ZenmevelGrid_BackgroundNormal", true, CompressionType.None, TextureWrapMode.Repeat);
                    Instance.LoadImage("Misc/GUI_ZenmevelGrid_BorderNormal", true, CompressionType.None, TextureWrapMode.Repeat);

                    ForegroundObject.StrongForceFieldImage = Instance.LoadImage("ForceField/1", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.TemporaryInvincibilityForceFieldImage = Instance.LoadImage("ForceField/2", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.WeakForceFieldImage = Instance.LoadImage("ForceField/3", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.ShipBasedForceFieldImage = Instance.LoadImage("ForceField/4", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.CounterShotImage = Instance.LoadImage("Circles/512SolidRange", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.EngineeringRangeImage = Instance.LoadImage("Circles/512SolidRange", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

                    ForegroundObject.BeamRepairImage = Instance.LoadImage("Beams/Repair", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamRepairFailureImage = Instance.LoadImage("Beams/RepairFailure", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamTractorImage = Instance.LoadImage("Beams/Tractor", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamTachyonImage = Instance.LoadImage("Beams/Tachyon", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamCloakingBoostImage = Instance.LoadImage("Beams/CloakingBoost", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamShieldBoostImage = Instance.LoadImage("Beams/ShieldBoost", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamMunitionsBoostImage = Instance.LoadImage("Beams/MunitionsBoost", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

                    ForegroundObject.BeamWeaponImage = Instance.LoadImage("Beams/Weapon0", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamWeaponIImage = Instance.LoadImage("Beams/WeaponI", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamWeaponIIImage = Instance.LoadImage("Beams/WeaponII", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamWeaponIIIImage = Instance.LoadImage("Beams/WeaponIII", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamWeaponIVImage = Instance.LoadImage("Beams/WeaponIV", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
                    ForegroundObject.BeamWeaponVImage = Instance.LoadImage("Beams/WeaponV", false, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);

                    // Control group images are indexed 0 to 9 and load from the files
                    // ControlGroup0 to ControlGroup9.
                    ForegroundObject.ControlGroupImages = new GameImage[10];
                    for (int cg = 0; cg < 10; cg++)
                        ForegroundObject.ControlGroupImages[cg] = Instance.LoadImage("ControlGroup" + cg, false, CompressionType.None, TextureWrapMode.Clamp);

                    Planet.GalaxyImage = Instance.LoadImage("GalaxyView/Planet", false, CompressionType.None, TextureWrapMode.Clamp);
                    //default the Planets to have add, so that a planet that is "out of supply" fills in with purple, whereas a planet
                    //fading in from darkness fills in with grey.
                    Planet.GalaxyImage.PreferredShader = ShaderType.Additive;

                    Planet.GalaxyMaskImage = Instance.LoadImage("GalaxyView/PlanetColorMask", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyHomeImage = Instance.LoadImage("GalaxyView/HomePlanet", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyHomeImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyHomeMaskImage = Instance.LoadImage("GalaxyView/HomePlanetColorMask", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxySmallImage = Instance.LoadImage("GalaxyView/PlanetSmall", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxySmallImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyOffroadImage = Instance.LoadImage("GalaxyView/PlanetOffroad", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyOffroadImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyOffroadSmallImage = Instance.LoadImage("GalaxyView/PlanetOffroadSmall", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyOffroadSmallImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyNomadImage = Instance.LoadImage("GalaxyView/NomadPlanet", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyNomadImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyNomadMaskImage = Instance.LoadImage("GalaxyView/NomadPlanetColorMask", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyNomadSmallImage = Instance.LoadImage("GalaxyView/NomadPlanetSmall", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyNomadSmallImage.PreferredShader = ShaderType.Additive;
                    Planet.GalaxyDestroyedImage = Instance.LoadImage("GalaxyView/DestroyedPlanet", false, CompressionType.None, TextureWrapMode.Clamp);
                    Planet.GalaxyDestroyedImage.PreferredShader = ShaderType.Additive;

                    Instance.InitializeImages();
                }
                catch
                {
                    ; //suppress
                }
                break;
            // Both lobby windows are prepared before the optional unit chart export starts.
            case 8:
                LobbyOptions.Instance.PreShow();
                LobbyPlayer.Instance.PreShow();
                // The lobby's first PreShow clears the game, so the export starts after it.
                if (IsExportingUnitRelativeChart)
                {
                    StartExportUnitRelativeChart(false);
                }
                break;
            // The final step checks for updates and then prompts either for a first profile or for
            // a license key.
            case 9:
                UnityEngine.Debug.Log("Starting check for updates -- if no more messages after this, then probably antivirus is killing me!");
                Instance.CheckForUpdates(MainCameraLogic.Instance);

                if (this.GameSettings.PlayerProfiles.Count == 0)
                {
                    // With no profiles saved, a new profile opens with an empty name. Its colour
                    // is picked at random, and because Next has an exclusive upper bound, the last
                    // three AvailableColors entries are never picked.
                    EditProfileWindow.Instance.Show(new PlayerProfile("", Player.AvailableColors[Configuration.NonSimRandom.Next(Player.AvailableColors.Length - 3)]));
                }
                else if (Instance.IsTrialModeLocal)
                    LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
                // Returning false ends GameInit, so step 9 runs only once.
                return false; //Done!

        }
        return true; //and then, come back in a frame or so, at least
    }

    /// <summary>
    /// Applies the saved fullscreen or window size, refresh rate and vsync setting. It does nothing
    /// on platforms that do not support changing the resolution in the game.
    /// </summary>
    public static void SetScreenResolution()
    {
        if (!Instance.PlatformSupportsInGameResolutionChanges)
            return; //this would just cause problems, since we want non-native

        bool isFullscreen = Instance.GameSettings.IsFullscreen;
        int width = Instance.GameSettings.FullscreenWidth;
        int height = Instance.GameSettings.FullscreenHeight;
        int freq = Instance.GameSettings.FullscreenPreferredRefreshRate;

        // A windowed game uses its own saved size. The preferred refresh rate matters only in
        // fullscreen.
        if (!isFullscreen)
        {
            width = Instance.GameSettings.WindowWidth;
            height = Instance.GameSettings.WindowHeight;
        }

        // Width is clamped to the range MIN_WIDTH to 6000 and height to 600 to 6000. For example,
        // a saved 400×300 window becomes MIN_WIDTH×600.
        if (width < MIN_WIDTH)
            width = MIN_WIDTH;
        if (height < 600)
            height = 600;

        if (width > 6000)
            width = 6000;
        if (height > 6000)
            height = 6000;

        // The resolution is set only when something differs from the current screen, which avoids
        // a mode change on every call. The refresh rate is compared only in fullscreen.
        if (
                width != UnityEngine.Screen.width
                || height != UnityEngine.Screen.height
                || isFullscreen != UnityEngine.Screen.fullScreen
                || (isFullscreen && freq != UnityEngine.Screen.currentResolution.refreshRate))
        {
            if (isFullscreen)
                UnityEngine.Screen.SetResolution(width, height, isFullscreen, freq);
            else
                UnityEngine.Screen.SetResolution(width, height, isFullscreen);

            // The stored sizes are read back from Screen instead of using the requested values,
            // and the orthographic setup follows from them.
            Instance.ActualWidth = UnityEngine.Screen.width;
            Instance.ActualHeight = UnityEngine.Screen.height;
            Instance.SetOrthographicPerfect();
        }

        // vsyncCount is written only when it differs from the setting: 1 for on, 0 for off.
        if (Instance.GameSettings.UseVSync)
        {
            if (UnityEngine.QualitySettings.vSyncCount != 1)
                UnityEngine.QualitySettings.vSyncCount = 1;
        }
        else
        {
            //Whatever it is now, set to zero/off
            if (UnityEngine.QualitySettings.vSyncCount != 0)
                UnityEngine.QualitySettings.vSyncCount = 0;
        }
    }

    /// <summary>
    /// Rebuilds the in-game and title music lists from the folders on disk. It clears the lists and
    /// their remaining copies before adding paths with forward slashes.
    /// </summary>
    public void PopulateMusicLists()
    {
        ingameMusicList.Clear();
        ingameMusicRemainingList.Clear();
        string[] ingameMusicFiles =  System.IO.Directory.GetFiles(Configuration.CurrentDirectory + "/Music/Ingame", "*.ogg");

        // Directory.GetFiles returns paths with backslashes on Windows. They are turned into
        // forward slashes so that all entries share one form.
        foreach (string s in ingameMusicFiles)
            this.ingameMusicList.Add(s.Replace("\\","/"));


        titleMusicList.Clear();
        titleMusicRemainingList.Clear();
        titleMusicList.Add(Configuration.CurrentDirectory + "Music/TitleTheme.ogg");
        victoryMusic = Configuration.CurrentDirectory + "Music/Victory.ogg";
        defeatMusic = Configuration.CurrentDirectory + "Music/Defeat.ogg";

        string expansionMusicFolder = "";
        // Index 0 is skipped. Expansions whose status is TrialOnly or Available add their title
        // themes and in-game tracks, and any other status adds nothing.
        for (int exp = 1; exp < Game.ExpansionStatusesInternal.Length; exp++)
            switch (Game.ExpansionStatusesInternal[exp])
            {
                case ExpansionsStatus.TrialOnly:
                case ExpansionsStatus.Available:
                    // Inside this switch, continue moves on to the next expansion and break leaves
                    // the switch, so a missing folder in either place just skips that expansion.
                    expansionMusicFolder = Configuration.CurrentDirectory + "/Expansions/" + exp
                        + "/Music/";
                    if (!System.IO.Directory.Exists(expansionMusicFolder))
                        continue;

                    // An expansion may ship either TitleTheme.ogg or TitleMusic.ogg, and each one
                    // found is added.
                    if (System.IO.File.Exists(expansionMusicFolder + "TitleTheme.ogg"))
                        titleMusicList.Add(expansionMusicFolder + "TitleTheme.ogg");
                    if (System.IO.File.Exists(expansionMusicFolder + "TitleMusic.ogg"))
                        titleMusicList.Add(expansionMusicFolder + "TitleMusic.ogg");

                    // If the Ingame subfolder is missing, the expansion's title themes are kept
                    // but no in-game tracks are added.
                    expansionMusicFolder = expansionMusicFolder + "Ingame/";
                    if (!System.IO.Directory.Exists(expansionMusicFolder))
                        break;

                    ingameMusicFiles =  System.IO.Directory.GetFiles(expansionMusicFolder, "*.ogg");
                    foreach (string s in ingameMusicFiles)
                        this.ingameMusicList.Add(s.Replace("\\","/"));
                    break;
                default:
                    break;
            }
    }

    /// <summary>
    /// Prepares the game state at startup: it runs the running check, resets the planet, journal
    /// and wave lists, initializes the data tables and players, and in UI mode builds the music
    /// lists, images, button rows and starting run status. The UI-less mode skips every UI-only
    /// part.
    /// </summary>
    private void GameForm_Load()
    {
        //Do this first...but not in UI-less
        if (!IsUILess)
        {
            // Any non-empty result from the running check quits the application before anything
            // else is set up.
            String RunningCheckResult = SteamworksController.RunningCheck();
            if (RunningCheckResult != "")
            {
                UnityEngine.Application.Quit();
                return;
            }
        }

        //delete any executables laying around that aren't the game's own.
        //We've had issue with them being replaced with infsofted files...
        switch (UnityEngine.Application.platform)
        {
            // On Windows only the executable named AIWar is kept in the base directory. On macOS
            // the same rule applies to .app bundles. Failed deletions are ignored, and other
            // platforms skip this.
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                string[] files = Directory.GetFiles(
                    Configuration.CurrentBaseDirectory, "*.exe");
                foreach (string s in files)
                {
                    string name = Path.GetFileNameWithoutExtension(s);
                    if (name == "AIWar")
                        continue;
                    try
                    {
                        File.Delete(s);
                    }
                    catch
                    {
                    }
                }
                break;
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXDashboardPlayer:
                string[] directories = Directory.GetDirectories(
                    Configuration.CurrentBaseDirectory, "*.app");
                foreach (string s in directories)
                {
                    string name = Path.GetFileNameWithoutExtension(s);
                    if (name == "AIWar")
                        continue;
                    try
                    {
                        Directory.Delete(s,true);
                    }
                    catch
                    {
                    }
                }

                break;
        }

        // These collections are replaced with new empty lists, so any earlier planets, journal
        // entries or waves are dropped.
        this.planets = new List<Planet>();
        this.LegacyJournalEntries = new List<LegacyJournalEntry>();
        this.JournalEntries = new List<JournalEntry>();
        this.InboundWaves = new List<InboundWave>();

        this.GalaxyDisplay = this.GameSettings.LastGalaxyDisplay;
        this.GalaxyFilter = this.GameSettings.LastGalaxyFilter;

        ShipTypeData.Initialize();
        AITypeData.Initialize();
        AISubcommanderTypeData.Initialize();
        AIPlotData.Initialize();
        AIMinorFactionData.Initialize();
        OffroadScenarioTypeData.Initialize();

        // The array has one slot per PlayerEnum value below None. Existing Player objects are
        // kept, and only empty slots get a new Player(i).
        if (this.players == null)
            this.players = new Player[(int)PlayerEnum.None];

        //this.players is a thing that isn't doing a hard initialize when it should be.
        for (int i = 0; i < (int)PlayerEnum.None; i++)
        {
            if (this.players[i] == null)
            {
                Player p = new Player(i);
                this.players[i] = p;
            }
        }

        //not in UI-less
        if (!IsUILess)
        {
            // These tables are needed only for the UI. Options is created only if it is still
            // null.
            NetworkSyncSizeData.Initialize();
            MapStyleEntry.Initialize();
            OptionalShipCategoryData.Initialize();
            ShipDifficultyData.Initialize();
            CombatStyleData.Initialize();
            FogOfWarTypeData.Initialize();
            AIModifierData.Initialize();
            HullTypeData.Initialize();
            DailyTip.Initialize();
            Starfield.Initialize();
            AISubroutineTypeData.Initialize();
            AISubroutineMissionTypeData.Initialize();
            GameButtonTypeData.Initialize();
            KeyBindData.Initialize();
            Tutorial.Initialize();
            PlanetAlertTypeData.Initialize();
            HumanPlayerRoleData.Initialize();

            if (this.Options == null) this.Options = new CurrentOptions();

            HideAllWindows();
        }

        // Circle gets the UI-less flag and initializes in both modes.
        Circle.Initialize(IsUILess);

        if (!IsUILess)
        {
            PopulateMusicLists();
        }

        // Images are loaded in both modes.
        LoadImages();

        //not in UI-less
        if (!IsUILess)
        {
            PopupListbox = new GameListbox();

            // There are nine rows. Row 0 has 18 buttons and becomes GlobalButtonRow, row 1 has 15,
            // rows 2 to 7 have 20 each, and row 8 has 3. Each button's layer is its row index.
            ButtonRows = new List<GameButton[]>();
            ButtonRows.Add(new GameButton[18]);
            ButtonRows.Add(new GameButton[15]);
            ButtonRows.Add(new GameButton[20]);
            ButtonRows.Add(new GameButton[20]);
            ButtonRows.Add(new GameButton[20]);
            ButtonRows.Add(new GameButton[20]);
            ButtonRows.Add(new GameButton[20]);
            ButtonRows.Add(new GameButton[20]);
            ButtonRows.Add(new GameButton[3]);


            GlobalButtonRow = ButtonRows[0];

            //Initialize all of these
            int layer = 0;
            // Every slot starts with a GameButtonType.None button. Only the slots set below get a
            // real type, and the Buy button at layer 5, index 5 lives outside ButtonRows.
            foreach (GameButton[] bArray in ButtonRows)
            {
                for (int i = 0; i < bArray.Length; i++)
                    bArray[i] = new GameButton(layer, i, GameButtonType.None);
                layer++;
            }

            //Make one that floats outside the others.
            BuyTechButton = new GameButton(5, 5, GameButtonType.Buy);

            //Now, specify some details about them
            GlobalButtonRow[0].Type = GameButtonType.SwitchBetweenGalaxyAndPlanetView;
            GlobalButtonRow[1].Type = GameButtonType.OpenStatsWindow;
            GlobalButtonRow[2].Type = GameButtonType.OpenPerPlayerControlsWindow;
            GlobalButtonRow[3].Type = GameButtonType.ShipColony;
            GlobalButtonRow[4].Type = GameButtonType.ShipCommand;
            GlobalButtonRow[5].Type = GameButtonType.ShipEngineer;
            GlobalButtonRow[6].Type = GameButtonType.ShipMobileBuilder;
            GlobalButtonRow[7].Type = GameButtonType.ShipScience;
            GlobalButtonRow[8].Type = GameButtonType.ShipScouts;
            GlobalButtonRow[9].Type = GameButtonType.ShipSpaceDock;
            GlobalButtonRow[10].Type = GameButtonType.Reactors;
            GlobalButtonRow[11].Type = GameButtonType.LowPower;

            // Row 8 holds the play/pause, give and unload buttons, in that order.
            ProductionPlayPauseButton = this.ButtonRows[8][0];
            ProductionPlayPauseButton.Type = GameButtonType.ProductionPlayPause;
            GiveButton = this.ButtonRows[8][1];
            GiveButton.Type = GameButtonType.Give;
            UnloadButton = this.ButtonRows[8][2];
            UnloadButton.Type = GameButtonType.Unload;

            Achievement.Initialize();

            // Next's upper bound is exclusive, so the starfield style falls between 1 and
            // 14,000,000.
            Instance.BaseStarfieldStyle = Configuration.NonSimRandom.Next(1, 14000001);

            // Without a valid key, the view is reset to the origin at unit zoom, and the GameStart
            // status is set with false instead of true.
            if (!this.IsValidLicenseKey(this.GameSettings.LicenseKey))
            {
                SetViewportCenter(0, 0);
                SetZoomWithSpeed(Mat.One, true, true, Mat.Zero);
                SetRunStatus(RunStatus.GameStart, false);
            }
            else
                SetRunStatus(RunStatus.GameStart, true);

            //We only want to do this if we're loading within the game.
            if (Instance.GameSettings.AutomaticallyCheckForUpdates)
                CheckForUpdates(MainCameraLogic.Instance);
        }
    }

    /// <summary>
    /// Accepts the key if the legacy file's first line matches the fixed text, or if the key is
    /// already in licenseKeys, or if it passes the generated-section check. Null, empty,
    /// non-numeric or badly formed input returns false.
    /// </summary>
    public bool IsValidLicenseKey(string LicenseKey)
    {
        //Legacy game:
        string legacyFile = Configuration.CurrentBaseDirectory + "/legacy/bar.zip";
        if (System.IO.File.Exists(legacyFile))
        {
            string[] legacyLines = System.IO.File.ReadAllLines(legacyFile);
            if (legacyLines.Length > 0 && legacyLines[0] == "Post Tenebras Lux Verda")
                return true;
        }
        // An empty key is rejected only after the legacy file check, so the legacy file alone is
        // enough.
        if (LicenseKey == null || LicenseKey == "")
            return false;


        // The dictionary lookup uses the key exactly as given, before the dashes are normalized.
        if (licenseKeys.ContainsKey(LicenseKey))
            return true;

        // En and em dashes are turned into plain hyphens, so a key pasted with typographic dashes
        // still matches.
        LicenseKey = LicenseKey.Replace("-", "-").Replace("–", "-").Replace("—", "-");

        int firstHyphenIndex = LicenseKey.IndexOf("-");
        if (firstHyphenIndex < 0)
            return false;
        try
        {
            // The text before the first hyphen is the seed. Convert.ToInt32 throws on non-numeric
            // text, and the catch below turns that into false.
            string seedString = LicenseKey.Substring(0, firstHyphenIndex);
            MersenneTwister mt = new MersenneTwister(Convert.ToInt32(seedString));
            string keyToTest = seedString + "-";
            // Three sections are drawn from the seeded generator and joined with hyphens after the
            // seed, giving seed-a-b-c. The whole string must then equal the normalized key.
            for (int sections = 0; sections < 3; sections++)
            {
                if (sections > 0)
                    keyToTest += "-";
                keyToTest += mt.NextOldStyle(100, 9999);
            }

            if (keyToTest == LicenseKey)
                return true;
        }
        catch
        {
            //don't care, just a bad input, we'll bail
        }
        return false;
    }

    /// <summary>
    /// Checks an expansion key the same way as the base license. A key with no hyphen gets one
    /// retry after gzip decompression, and IsFirstCall stops further recursion, so the method calls
    /// itself at most once.
    /// </summary>
    public bool IsValidExpansionKey(string LicenseKey, Expansion Expansion, bool IsFirstCall)
    {
        if (LicenseKey == null || LicenseKey == "")
            return false;

        LicenseKey = LicenseKey.Replace("-", "-").Replace("–", "-").Replace("—", "-");

        // A hyphen-less key on the first call is treated as compressed text and checked again with
        // IsFirstCall false. A decompression failure returns false.
        int firstHyphenIndex = LicenseKey.IndexOf("-");
        if (firstHyphenIndex < 0)
        {
            if (!IsFirstCall)
                return false;

            //try to decode it!
            try
            {
                string decompressed = Compressor.DecompressStringGZip(LicenseKey, false);
                return this.IsValidExpansionKey(decompressed, Expansion, false);
            }
            catch
            {
                return false;
            }
        }

        try
        {
            string seedString = LicenseKey.Substring(0, firstHyphenIndex);
            MersenneTwister mt = new MersenneTwister(Convert.ToInt32(seedString));
            // The generator skips twice the expansion's enum value in draws before making the
            // sections. For example, an expansion value of 3 discards 6 draws, so the same seed
            // gives different sections for each expansion.
            int expansionCalcs = ((int)Expansion) << 1;
            for (int i = 0; i < expansionCalcs; i++)
                mt.Next();

            string keyToTest = seedString + "-";
            for (int sections = 0; sections < 3; sections++)
            {
                if (sections > 0)
                    keyToTest += "-";
                keyToTest += mt.NextOldStyle(100, 9999);
            }

            if (keyToTest == LicenseKey)
                return true;
        }
        catch
        {
            //don't care, just a bad input, we'll bail
        }
        return false;
    }

    //Renames an image file from its old name to its new one, if the old file exists.
    public void FixImage(string OldImageName, string NewImageName)
    {
        // File.Move is not wrapped here, so an error such as an existing target file goes to the
        // caller.
        string oldFile = Configuration.CurrentDirectory + "Images/" + OldImageName + ".png";
        if (System.IO.File.Exists(oldFile))
            System.IO.File.Move(oldFile, Configuration.CurrentDirectory + "Images/" + NewImageName + ".png");
    }
}
